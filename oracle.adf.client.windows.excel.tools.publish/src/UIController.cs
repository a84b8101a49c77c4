/*
 * Command-line entry point for the publish tool: Main turns on console logging, parses the
 * arguments into an InputCollector and, if that succeeds, publishes the input workbook to the
 * output path through WorkbookPublisher. Bad arguments print usage and return 1, errors thrown
 * while publishing are logged and return 1, and a completed publish returns 0.
 */
using System;

using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.tools.publish.res;
using oracle.adf.client.windows.excel.designtime;

using Logger = oracle.adf.client.windows.common.logging.Logger;

namespace oracle.adf.client.windows.excel.tools.publish
{
    internal static class UIController
    {
        #region Constants

        private const int Failure = 1;

        private const int Success = 0;

        private const int MaxNumberOfArgs = 4;

        private const string FullHelpArg = "-help";

        private const string ShortHelpArg = "-h";

        #endregion Constants

        #region Main

        /// <summary>
        /// Console logging is enabled before parsing so that errors the parser logs reach the
        /// console.
        /// </summary>
        private static int Main(string[] args)
        {
            try
            {
                InputCollector collector = new InputCollector();
                EnableLoggingToConsole();

                if (ParseAndStoreCommandArguments(args, collector))
                {
                    WorkbookPublisher publisher = new WorkbookPublisher();
                    publisher.PublishWorkbook(collector.InputWorkbook, collector.OutputWorkbook);
                    return Success;
                }
                else
                {
                    UIController.DisplayUsage();
                    return Failure;
                }
            }
            catch (XmrException xe)
            {
                Logger.CommonLogger.LogError(xe);
                return Failure;
            }
            catch (Exception ex)
            {
                // Other exceptions are wrapped so they are logged under the tool's
                // unexpected-publish code; no workbook path is known here, so the argument is
                // empty.
                Logger.CommonLogger.LogError(new PublishToolErrors.UnexpectedPublishException(ex, string.Empty));
                return Failure;
            }
        }

        #endregion

        #region Utility Functions

        private static bool ParseAndStoreCommandArguments(string[] args, InputCollector collector)
        {
            int argCount = args.Length;

            // Surplus arguments are checked first, so even -help with more than four arguments
            // logs an error before usage is shown.
            if (ReportIfExtraArgs(args, UIController.MaxNumberOfArgs))
                return false;

            // Fewer than two arguments cannot hold an option and its value; this returns false
            // without logging anything, and Main then shows usage.
            if ((argCount < 2) || args[0].Equals(UIController.FullHelpArg, StringComparison.OrdinalIgnoreCase) ||
                args[0].Equals(UIController.ShortHelpArg, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Arguments are read in pairs, because the loop and ++i each advance by one. For -w
            // C:\in.xlsx -o C:\out.xlsx, i=0 reads -w with args[1], then i=2 reads -o with
            // args[3]. An unknown option consumes its value silently, and a repeated option keeps
            // its last value.
            for (int i = 0; i < argCount; ++i)
            {
                string arg = args[i];
                if (++i < argCount)
                {
                    if (arg.Equals("-workbook", StringComparison.OrdinalIgnoreCase) || arg.Equals("-w", StringComparison.OrdinalIgnoreCase))
                    {
                        collector.InputWorkbook = args[i];
                    }
                    else if (arg.Equals("-out", StringComparison.OrdinalIgnoreCase) || arg.Equals("-o", StringComparison.OrdinalIgnoreCase))
                    {
                        collector.OutputWorkbook = args[i];
                    }

                }

            }

            // Fails if -w or -o never appeared with a value.
            if (!collector.IsInputValid())
            {
                Logger.CommonLogger.LogError(PublishToolErrors.ErrorArgumentsParsingFailure.Message);
                return false;
            }


            return true;
        }

        private static void DisplayUsage()
        {
            Console.WriteLine();
            Console.Write(StringHelper.SafeFormat(PublishToolResources.PublishToolUsage, "Oracle ADF Desktop Integration", "12.2.1.5.0 (5.0.5.21758)", UIController.GetCopyright()));
            Console.WriteLine();
        }

        private static bool ReportIfExtraArgs(string[] args, int maxNumberOfArgs)
        {
            if (maxNumberOfArgs < args.Length)
            {
                string extraArgs = string.Empty;
                // maxNumberOfArgs is a local copy, so advancing it only walks the surplus; six
                // arguments put args[4] + " " + args[5] + " " into the message.
                while (maxNumberOfArgs < args.Length)
                {
                    extraArgs += args[maxNumberOfArgs++] + " ";
                }
                Logger.CommonLogger.LogError(PublishToolErrors.ErrorArgumentsNumberInvalid.GetMessage(extraArgs));
                return true;
            }

            return false;
        }

        private static void EnableLoggingToConsole()
        {
            Logger.CommonLogger.EnableConsoleListener();
        }

        private static string GetCopyright()
        {
            return "Copyright © 1997, 2020, Oracle and/or its affiliates. All rights reserved.".Replace("©", "(C)");
        }

        #endregion
    }
}
