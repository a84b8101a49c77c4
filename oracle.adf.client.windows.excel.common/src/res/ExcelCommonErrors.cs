/*
 * Gives each numbered ADFDI message in the Excel common layer one nested type, which ties the code
 * string to a localized text read from ExcelCommonErrorResources. The nested types come in two
 * shapes. Static classes only build message strings, either fixed or filled in from arguments.
 * Sealed classes derive from XmrException and hand the code, the text and the caller's values to
 * its constructor. No state is shared between the nested types. The only common dependency is the
 * resource class, which is read on every access.
 */
using System;
using System.Resources;
using oracle.adf.client.windows.common;

namespace oracle.adf.client.windows.excel.common.res
{
    /// <summary>
    /// A class that contains the error component IDs.
    /// </summary>
    public static class ExcelCommonErrors
    {
        /// <summary>
        /// Static entries such as this one are never thrown. Callers read Code, Key, Text or
        /// Message, and each getter composes its string on every call.
        /// </summary>
        public static class ErrorUimetadataConvertersnotfound
        {
            /// <summary>
            /// The same code literal is repeated inside Message below, so any change to this
            /// constant must also be made there.
            /// </summary>
            public const string Code = "ADFDI-07500";
            /// <summary>
            /// In every entry in this file, Key equals the name of the ExcelCommonErrorResources
            /// property that Text reads. Renaming a resource therefore means updating both this
            /// string and the Text getter.
            /// </summary>
            public const string Key = "ErrorUimetadataConvertersnotfound";

            /// <summary>
            /// Nothing is cached here, so each read goes back to the resource class and picks up
            /// whatever text it returns at that moment.
            /// </summary>
            public static string Text { get { return ExcelCommonErrorResources.ErrorUimetadataConvertersnotfound; } }
            /// <summary>
            /// Message joins the code, a colon, a space and the raw text, giving "ADFDI-07500: "
            /// followed by the resource text. No formatting is applied, so any braces in the text
            /// stay literal.
            /// </summary>
            public static string Message { get { return "ADFDI-07500" + ": " + Text; } }
        }

        public static class ErrorUimetadataXsltFailed
        {
            public const string Code = "ADFDI-07501";
            public const string Key = "ErrorUimetadataXsltFailed";

            /// <summary>
            /// Same lookup as the entry above, keyed to the XSLT-related resource property.
            /// </summary>
            public static string Text { get { return ExcelCommonErrorResources.ErrorUimetadataXsltFailed; } }
            public static string Message { get { return "ADFDI-07501" + ": " + Text; } }
        }

        /// <summary>
        /// Exception entries keep Code, Key and Text internal. The public surface is the two
        /// constructors, both of which end in the XmrException base call.
        /// </summary>
        public sealed class CannotOpenXlsFileException : XmrException
        {
            internal const string Code = "ADFDI-07503";
            internal const string Key = "ErrorCannotOpenXlsFile";

            /// <summary>
            /// The argument list is forwarded unchanged with a null inner exception. For example,
            /// new CannotOpenXlsFileException() passes an empty array, and new
            /// CannotOpenXlsFileException("a.xls") passes a one-element array.
            /// </summary>
            public CannotOpenXlsFileException(params object[] args)
                : this(null, args)
            { }

            /// <summary>
            /// An Exception given as the first argument binds here rather than to the params-only
            /// overload, because Exception converts better than object. So new
            /// CannotOpenXlsFileException(ex, path) records ex as the inner cause and passes path
            /// as the only format value.
            /// </summary>
            public CannotOpenXlsFileException(Exception inner, params object[] args)
                : base("ADFDI-07503", ExcelCommonErrorResources.ErrorCannotOpenXlsFile, inner, args)
            { }
            /// <summary>
            /// Text reads the same resource property that the constructor passes to the base. It
            /// only exposes the unformatted text to other code in this assembly.
            /// </summary>
            internal static string Text { get { return ExcelCommonErrorResources.ErrorCannotOpenXlsFile; } }
        }

        public sealed class CannotRenameXlsFileException : XmrException
        {
            /// <summary>
            /// The code literal in the base call below must match this constant. Nothing in the
            /// class ties the two together.
            /// </summary>
            internal const string Code = "ADFDI-07504";
            internal const string Key = "ErrorCannotRenameXlsFile";

            public CannotRenameXlsFileException(params object[] args)
                : this(null, args)
            { }

            public CannotRenameXlsFileException(Exception inner, params object[] args)
                : base("ADFDI-07504", ExcelCommonErrorResources.ErrorCannotRenameXlsFile, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorCannotRenameXlsFile; } }
        }

        public sealed class CannotSaveXlsFileException : XmrException
        {
            /// <summary>
            /// As with the other exception entries, the same code appears once as Code and once as
            /// a literal in the base call.
            /// </summary>
            internal const string Code = "ADFDI-07506";
            internal const string Key = "ErrorCannotSaveXlsFile";

            public CannotSaveXlsFileException(params object[] args)
                : this(null, args)
            { }

            public CannotSaveXlsFileException(Exception inner, params object[] args)
                : base("ADFDI-07506", ExcelCommonErrorResources.ErrorCannotSaveXlsFile, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorCannotSaveXlsFile; } }
        }

        /// <summary>
        /// The Param exception entries that follow share this exact shape. Each differs only in its
        /// code, its key and the resource property it reads.
        /// </summary>
        public sealed class ParamBadBuffLenException : XmrException
        {
            internal const string Code = "ADFDI-07507";
            internal const string Key = "ErrorParamBadBuffLen";

            public ParamBadBuffLenException(params object[] args)
                : this(null, args)
            { }

            /// <summary>
            /// Values in args are forwarded in order, so their positions must match the
            /// placeholders in the ErrorParamBadBuffLen text.
            /// </summary>
            public ParamBadBuffLenException(Exception inner, params object[] args)
                : base("ADFDI-07507", ExcelCommonErrorResources.ErrorParamBadBuffLen, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorParamBadBuffLen; } }
        }

        public sealed class ParamBadStartTagException : XmrException
        {
            internal const string Code = "ADFDI-07508";
            internal const string Key = "ErrorParamBadStartTag";

            public ParamBadStartTagException(params object[] args)
                : this(null, args)
            { }

            /// <summary>
            /// An Exception passed first becomes the inner cause; anything else passed first starts
            /// the format arguments.
            /// </summary>
            public ParamBadStartTagException(Exception inner, params object[] args)
                : base("ADFDI-07508", ExcelCommonErrorResources.ErrorParamBadStartTag, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorParamBadStartTag; } }
        }

        public sealed class ParamBadEndTagException : XmrException
        {
            internal const string Code = "ADFDI-07509";
            internal const string Key = "ErrorParamBadEndTag";

            public ParamBadEndTagException(params object[] args)
                : this(null, args)
            { }

            public ParamBadEndTagException(Exception inner, params object[] args)
                : base("ADFDI-07509", ExcelCommonErrorResources.ErrorParamBadEndTag, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorParamBadEndTag; } }
        }

        public sealed class ParamBadModeLenException : XmrException
        {
            internal const string Code = "ADFDI-07510";
            internal const string Key = "ErrorParamBadModeLen";

            public ParamBadModeLenException(params object[] args)
                : this(null, args)
            { }

            /// <summary>
            /// A null inner exception, whether passed directly or supplied by the chained
            /// constructor, reaches the base constructor unchanged.
            /// </summary>
            public ParamBadModeLenException(Exception inner, params object[] args)
                : base("ADFDI-07510", ExcelCommonErrorResources.ErrorParamBadModeLen, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorParamBadModeLen; } }
        }

        public sealed class ParamBadApprootLenException : XmrException
        {
            internal const string Code = "ADFDI-07511";
            internal const string Key = "ErrorParamBadApprootLen";

            public ParamBadApprootLenException(params object[] args)
                : this(null, args)
            { }

            public ParamBadApprootLenException(Exception inner, params object[] args)
                : base("ADFDI-07511", ExcelCommonErrorResources.ErrorParamBadApprootLen, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorParamBadApprootLen; } }
        }

        public sealed class ParamBadParametersLenException : XmrException
        {
            internal const string Code = "ADFDI-07512";
            internal const string Key = "ErrorParamBadParametersLen";

            public ParamBadParametersLenException(params object[] args)
                : this(null, args)
            { }

            public ParamBadParametersLenException(Exception inner, params object[] args)
                : base("ADFDI-07512", ExcelCommonErrorResources.ErrorParamBadParametersLen, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorParamBadParametersLen; } }
        }

        /// <summary>
        /// Like the other Param entries, this class passes its own code and resource text to
        /// XmrException and adds no logic of its own.
        /// </summary>
        public sealed class ParamCopyLenException : XmrException
        {
            internal const string Code = "ADFDI-07513";
            internal const string Key = "ErrorParamCopyLen";

            public ParamCopyLenException(params object[] args)
                : this(null, args)
            { }

            public ParamCopyLenException(Exception inner, params object[] args)
                : base("ADFDI-07513", ExcelCommonErrorResources.ErrorParamCopyLen, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorParamCopyLen; } }
        }

        /// <summary>
        /// This entry exposes a fixed Message with no arguments, unlike the status-code entry that
        /// follows.
        /// </summary>
        public static class ErrorInternetCannotCreateRequest
        {
            public const string Code = "ADFDI-07514";
            public const string Key = "ErrorInternetCannotCreateRequest";

            public static string Text { get { return ExcelCommonErrorResources.ErrorInternetCannotCreateRequest; } }
            public static string Message { get { return "ADFDI-07514" + ": " + Text; } }
        }

        /// <summary>
        /// The first entry here to offer GetMessage instead of Message. The text is filled from
        /// caller values before the code prefix is attached.
        /// </summary>
        public static class ErrorInternetInvalidStatusCode
        {
            public const string Code = "ADFDI-07515";
            public const string Key = "ErrorInternetInvalidStatusCode";

            public static string Text { get { return ExcelCommonErrorResources.ErrorInternetInvalidStatusCode; } }
            /// <summary>
            /// The code prefix is added outside SafeFormat, so only the resource text is formatted.
            /// For example, GetMessage(404) gives "ADFDI-07515: " followed by the text formatted
            /// with 404.
            /// </summary>
            public static string GetMessage(params object[] args) { return "ADFDI-07515" + ": " + Text.SafeFormat(args); }
        }

        public sealed class WorksheetVersionMismatchException : XmrException
        {
            internal const string Code = "ADFDI-07516";
            internal const string Key = "ErrorWorksheetVersionMismatch";

            public WorksheetVersionMismatchException(params object[] args)
                : this(null, args)
            { }

            /// <summary>
            /// The version details a caller supplies travel in args to the base constructor, paired
            /// with code ADFDI-07516.
            /// </summary>
            public WorksheetVersionMismatchException(Exception inner, params object[] args)
                : base("ADFDI-07516", ExcelCommonErrorResources.ErrorWorksheetVersionMismatch, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorWorksheetVersionMismatch; } }
        }

        public sealed class MetadataNoRowsAvailableException : XmrException
        {
            internal const string Code = "ADFDI-07517";
            internal const string Key = "ErrorMetadataNoRowsAvailable";

            public MetadataNoRowsAvailableException(params object[] args)
                : this(null, args)
            { }

            /// <summary>
            /// Passing no values after the inner exception yields an empty args array, not null.
            /// </summary>
            public MetadataNoRowsAvailableException(Exception inner, params object[] args)
                : base("ADFDI-07517", ExcelCommonErrorResources.ErrorMetadataNoRowsAvailable, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorMetadataNoRowsAvailable; } }
        }

        /// <summary>
        /// This exception has no args parameter, so its message text cannot receive format values.
        /// Callers can only add an inner exception.
        /// </summary>
        public sealed class MetadataEmptyOrNullException : XmrException
        {
            internal const string Code = "ADFDI-07518";
            internal const string Key = "ErrorMetadataEmptyOrNull";

            /// <summary>
            /// this(null) can only bind to the single-Exception constructor, so the inner exception
            /// is null.
            /// </summary>
            public MetadataEmptyOrNullException()
                : this(null)
            { }

            /// <summary>
            /// This uses the base constructor overload that takes no format arguments.
            /// </summary>
            public MetadataEmptyOrNullException(Exception inner)
                : base("ADFDI-07518", ExcelCommonErrorResources.ErrorMetadataEmptyOrNull, inner)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorMetadataEmptyOrNull; } }
        }

        /// <summary>
        /// The Warning entries below use the same static pattern as the errors; only their codes
        /// and keys mark them as warnings.
        /// </summary>
        public static class WarningInvalidExpression
        {
            public const string Code = "ADFDI-07520";
            public const string Key = "WarningInvalidExpression";

            public static string Text { get { return ExcelCommonErrorResources.WarningInvalidExpression; } }
            /// <summary>
            /// GetMessage with no arguments still passes an empty array through SafeFormat, unlike
            /// the fixed Message getter on other entries.
            /// </summary>
            public static string GetMessage(params object[] args) { return "ADFDI-07520" + ": " + Text.SafeFormat(args); }
        }

        public static class WarningInvalidFormula
        {
            public const string Code = "ADFDI-07521";
            public const string Key = "WarningInvalidFormula";

            public static string Text { get { return ExcelCommonErrorResources.WarningInvalidFormula; } }
            public static string GetMessage(params object[] args) { return "ADFDI-07521" + ": " + Text.SafeFormat(args); }
        }

        public static class WarningCommandInEditMode
        {
            public const string Code = "ADFDI-07522";
            public const string Key = "WarningCommandInEditMode";

            public static string Text { get { return ExcelCommonErrorResources.WarningCommandInEditMode; } }
            public static string GetMessage(params object[] args) { return "ADFDI-07522" + ": " + Text.SafeFormat(args); }
        }

        public static class WarningWorksheetDelete
        {
            public const string Code = "ADFDI-07523";
            public const string Key = "WarningWorksheetDelete";

            public static string Text { get { return ExcelCommonErrorResources.WarningWorksheetDelete; } }
            /// <summary>
            /// This is the fixed form: the text is appended unformatted after "ADFDI-07523: ".
            /// </summary>
            public static string Message { get { return "ADFDI-07523" + ": " + Text; } }
        }

        public static class WarningResourceBundleCountExceeded
        {
            public const string Code = "ADFDI-07524";
            public const string Key = "WarningResourceBundleCountExceeded";

            public static string Text { get { return ExcelCommonErrorResources.WarningResourceBundleCountExceeded; } }
            /// <summary>
            /// The count values a caller passes reach only the resource text, after the code
            /// prefix.
            /// </summary>
            public static string GetMessage(params object[] args) { return "ADFDI-07524" + ": " + Text.SafeFormat(args); }
        }

        public static class WarningWorkbookDisplayAlerts
        {
            public const string Code = "ADFDI-07525";
            public const string Key = "WarningWorkbookDisplayAlerts";

            public static string Text { get { return ExcelCommonErrorResources.WarningWorkbookDisplayAlerts; } }
            public static string Message { get { return "ADFDI-07525" + ": " + Text; } }
        }

        /// <summary>
        /// The three init-failure entries that follow differ only in code, key and resource
        /// property. Each offers a fixed Message.
        /// </summary>
        public static class ErrorDtInitFailed
        {
            public const string Code = "ADFDI-07527";
            public const string Key = "ErrorDtInitFailed";

            public static string Text { get { return ExcelCommonErrorResources.ErrorDtInitFailed; } }
            public static string Message { get { return "ADFDI-07527" + ": " + Text; } }
        }

        public static class ErrorRtInitFailed
        {
            public const string Code = "ADFDI-07528";
            public const string Key = "ErrorRtInitFailed";

            public static string Text { get { return ExcelCommonErrorResources.ErrorRtInitFailed; } }
            public static string Message { get { return "ADFDI-07528" + ": " + Text; } }
        }

        public static class ErrorOtherInitFailed
        {
            public const string Code = "ADFDI-07529";
            public const string Key = "ErrorOtherInitFailed";

            public static string Text { get { return ExcelCommonErrorResources.ErrorOtherInitFailed; } }
            /// <summary>
            /// As with the other fixed entries, this yields "ADFDI-07529: " followed by the raw
            /// resource text.
            /// </summary>
            public static string Message { get { return "ADFDI-07529" + ": " + Text; } }
        }

        public static class ErrorCannotToggleModeToTest
        {
            public const string Code = "ADFDI-07530";
            public const string Key = "ErrorCannotToggleModeToTest";

            public static string Text { get { return ExcelCommonErrorResources.ErrorCannotToggleModeToTest; } }
            public static string Message { get { return "ADFDI-07530" + ": " + Text; } }
        }

        /// <summary>
        /// Callers supply the values for any placeholders in the incompatibility text. The prefix
        /// "ADFDI-07532: " is always added first.
        /// </summary>
        public static class ErrorWorkbookIsIncompatible
        {
            public const string Code = "ADFDI-07532";
            public const string Key = "ErrorWorkbookIsIncompatible";

            public static string Text { get { return ExcelCommonErrorResources.ErrorWorkbookIsIncompatible; } }
            public static string GetMessage(params object[] args) { return "ADFDI-07532" + ": " + Text.SafeFormat(args); }
        }

        public static class ErrorMultipleEditionsInstalled
        {
            public const string Code = "ADFDI-07533";
            public const string Key = "ErrorMultipleEditionsInstalled";

            public static string Text { get { return ExcelCommonErrorResources.ErrorMultipleEditionsInstalled; } }
            public static string GetMessage(params object[] args) { return "ADFDI-07533" + ": " + Text.SafeFormat(args); }
        }

        /// <summary>
        /// Despite the Warning suffix in its name, this entry has the same shape as the error
        /// entries. The name has no effect on behaviour.
        /// </summary>
        public static class CannotVerifyVBOMAccessWarning
        {
            public const string Code = "ADFDI-07534";
            public const string Key = "CannotVerifyVBOMAccessWarning";

            public static string Text { get { return ExcelCommonErrorResources.CannotVerifyVBOMAccessWarning; } }
            public static string GetMessage(params object[] args) { return "ADFDI-07534" + ": " + Text.SafeFormat(args); }
        }

        public static class CannotActivateVBOMAccessError
        {
            public const string Code = "ADFDI-07535";
            public const string Key = "CannotActivateVBOMAccessError";

            public static string Text { get { return ExcelCommonErrorResources.CannotActivateVBOMAccessError; } }
            /// <summary>
            /// The code prefix is a literal here as well, so it must be changed together with Code.
            /// </summary>
            public static string GetMessage(params object[] args) { return "ADFDI-07535" + ": " + Text.SafeFormat(args); }
        }

        /// <summary>
        /// Like MetadataEmptyOrNullException, this exception takes no format values, only an
        /// optional inner cause.
        /// </summary>
        public sealed class ImportMetadataException : XmrException
        {
            internal const string Code = "ADFDI-07536";
            internal const string Key = "ErrorImportMetadata";

            public ImportMetadataException()
                : this(null)
            { }

            public ImportMetadataException(Exception inner)
                : base("ADFDI-07536", ExcelCommonErrorResources.ErrorImportMetadata, inner)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorImportMetadata; } }
        }

        /// <summary>
        /// The single arg is the file path shown as {0}.
        /// </summary>
        public sealed class UnableToWriteMetadataFileException : XmrException
        {
            internal const string Code = "ADFDI-07537";
            internal const string Key = "ErrorUnableToWriteMetadataFile";

            public UnableToWriteMetadataFileException(params object[] args)
                : this(null, args)
            { }

            /// <summary>
            /// A typical call is new UnableToWriteMetadataFileException(ioException, path), which
            /// keeps the I/O failure as the inner cause and fills {0} with path.
            /// </summary>
            public UnableToWriteMetadataFileException(Exception inner, params object[] args)
                : base("ADFDI-07537", ExcelCommonErrorResources.ErrorUnableToWriteMetadataFile, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorUnableToWriteMetadataFile; } }
        }

        public sealed class ImportSchemaValidationException : XmrException
        {
            internal const string Code = "ADFDI-07538";
            internal const string Key = "ErrorImportSchemaValidation";

            public ImportSchemaValidationException()
                : this(null)
            { }

            /// <summary>
            /// Any validation failure passed as inner becomes the only extra detail, because this
            /// class accepts no format values.
            /// </summary>
            public ImportSchemaValidationException(Exception inner)
                : base("ADFDI-07538", ExcelCommonErrorResources.ErrorImportSchemaValidation, inner)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorImportSchemaValidation; } }
        }

        public sealed class MetadataCacheWriteException : XmrException
        {
            internal const string Code = "ADFDI-07539";
            internal const string Key = "ErrorMetadataCacheWrite";

            public MetadataCacheWriteException()
                : this(null)
            { }

            /// <summary>
            /// Like the other no-argument exceptions, this one always passes ADFDI-07539 and the
            /// unformatted resource text to the base.
            /// </summary>
            public MetadataCacheWriteException(Exception inner)
                : base("ADFDI-07539", ExcelCommonErrorResources.ErrorMetadataCacheWrite, inner)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorMetadataCacheWrite; } }
        }

        /// <summary>
        /// The args are the rejected value then the property name, matching {0} and {1}.
        /// </summary>
        public sealed class PropertyValueInvalidException : XmrException
        {
            internal const string Code = "ADFDI-07540";
            internal const string Key = "ErrorPropertyValueInvalid";

            public PropertyValueInvalidException(params object[] args)
                : this(null, args)
            { }

            /// <summary>
            /// Order matters. new PropertyValueInvalidException(inner, "abc", "Width") fills {0}
            /// with "abc" and {1} with "Width". Swapping the two strings swaps them in the message.
            /// </summary>
            public PropertyValueInvalidException(Exception inner, params object[] args)
                : base("ADFDI-07540", ExcelCommonErrorResources.ErrorPropertyValueInvalid, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorPropertyValueInvalid; } }
        }

        public sealed class UserSettingsLoadException : XmrException
        {
            internal const string Code = "ADFDI-07541";
            internal const string Key = "ErrorUserSettingsLoad";

            public UserSettingsLoadException()
                : this(null)
            { }

            /// <summary>
            /// A load failure can only be reported through the inner exception, since there are no
            /// format arguments.
            /// </summary>
            public UserSettingsLoadException(Exception inner)
                : base("ADFDI-07541", ExcelCommonErrorResources.ErrorUserSettingsLoad, inner)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorUserSettingsLoad; } }
        }

        public sealed class UserSettingsSaveException : XmrException
        {
            internal const string Code = "ADFDI-07542";
            internal const string Key = "ErrorUserSettingsSave";

            public UserSettingsSaveException()
                : this(null)
            { }

            /// <summary>
            /// This mirrors the load exception above, with its own code and resource property.
            /// </summary>
            public UserSettingsSaveException(Exception inner)
                : base("ADFDI-07542", ExcelCommonErrorResources.ErrorUserSettingsSave, inner)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorUserSettingsSave; } }
        }

        public static class DuplicateImportComponentId
        {
            public const string Code = "ADFDI-07543";
            public const string Key = "DuplicateImportComponentId";

            /// <summary>
            /// The two IDs given to GetMessage are formatted into this text in the order they are
            /// passed.
            /// </summary>
            public static string Text { get { return ExcelCommonErrorResources.DuplicateImportComponentId; } }
            /// <summary>
            /// The args are the duplicate ID then the ID used in its place, matching {0} and {1}.
            /// </summary>
            public static string GetMessage(params object[] args) { return "ADFDI-07543" + ": " + Text.SafeFormat(args); }
        }

        /// <summary>
        /// The single arg is the product name shown as {0}.
        /// </summary>
        public sealed class WorkbookDisabledDueToIncompatibilityException : XmrException
        {
            internal const string Code = "ADFDI-07544";
            internal const string Key = "ErrorWorkbookDisabledDueToIncompatibility";

            public WorkbookDisabledDueToIncompatibilityException(params object[] args)
                : this(null, args)
            { }

            /// <summary>
            /// The product name passed after the optional inner exception becomes the single format
            /// value.
            /// </summary>
            public WorkbookDisabledDueToIncompatibilityException(Exception inner, params object[] args)
                : base("ADFDI-07544", ExcelCommonErrorResources.ErrorWorkbookDisabledDueToIncompatibility, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorWorkbookDisabledDueToIncompatibility; } }
        }

        /// <summary>
        /// The single arg is the detail shown as {0}.
        /// </summary>
        public sealed class UnexpectedAutomationErrorException : XmrException
        {
            internal const string Code = "ADFDI-07545";
            internal const string Key = "ErrorUnexpectedAutomationError";

            public UnexpectedAutomationErrorException(params object[] args)
                : this(null, args)
            { }

            /// <summary>
            /// The detail string is passed as args. An Exception placed first is taken as the inner
            /// cause instead of being used as the detail.
            /// </summary>
            public UnexpectedAutomationErrorException(Exception inner, params object[] args)
                : base("ADFDI-07545", ExcelCommonErrorResources.ErrorUnexpectedAutomationError, inner, args)
            { }
            internal static string Text { get { return ExcelCommonErrorResources.ErrorUnexpectedAutomationError; } }
        }
    }
}
