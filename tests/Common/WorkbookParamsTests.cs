/*
 * Checks that the workbook parameter buffer survives a write and a read, and that a buffer of the
 * wrong length, a damaged end tag or an overlong mode each raise their own exception.
 */
using System.Collections.Generic;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.workbook;
using Xunit;

namespace Tests.Common
{
    public class WorkbookParamsTests
    {
        [Fact]
        public void BufferRoundTripKeepsModeAppRootAndParameters()
        {
            WorkbookParams written = new WorkbookParams();
            written.setMode("RT");
            written.setAppRoot("http://host:7101/app");
            // A key with a slash, a value with an equals sign and a space, and an empty value show
            // that these characters, and empty values, survive the buffer's encoding.
            written.setParameters(new Dictionary<string, string> { { "a/b", "x=y z" }, { "empty", "" } });

            char[] buffer = written.getBuffer();
            WorkbookParams read = new WorkbookParams(buffer);

            Assert.Equal(WorkbookParams.WorkbookParamBufLen, buffer.Length);
            Assert.Equal("RT", read.getMode());
            Assert.Equal("http://host:7101/app", read.getAppRoot());
            Assert.Equal("x=y z", read.getParameters()["a/b"]);
            Assert.Equal("", read.getParameters()["empty"]);
        }

        [Fact]
        public void DamagedBufferIsRejectedWithCodeAndLengths()
        {
            var shortBuffer = Assert.Throws<ExcelCommonErrors.ParamBadBuffLenException>(() => new WorkbookParams(new char[10]));
            Assert.Equal("ADFDI-07507: Invalid buffer length (expected 4144 but received 10)", shortBuffer.Message);

            char[] buffer = new WorkbookParams().getBuffer();
            // The damaged tag quoted in the message shows that the end tag fills the buffer's last
            // characters, so the second-to-last slot lies inside it.
            buffer[buffer.Length - 2] = '#';
            var badEnd = Assert.Throws<ExcelCommonErrors.ParamBadEndTagException>(() => new WorkbookParams(buffer));
            Assert.StartsWith("ADFDI-", badEnd.Message);
            Assert.Contains("[ADFDIPARAM_EN#]", badEnd.Message);

            Assert.Throws<ExcelCommonErrors.ParamBadModeLenException>(() => new WorkbookParams().setMode(new string('m', 17)));
        }
    }
}
