/*
 * Reads the command-line switches into local flags and static settings on Curiosity, then runs
 * exactly one mode: encode a password and stop, print help, warn that the studio mode is gone,
 * start the web server, clean archives, or run the batch. The batch gives each selected source
 * schema a fresh XML buffer for its broker to fill. When data came back and providers are on, it
 * runs the schema's actions, then saves the history once and produces the report.
 * CommandLineOption only carries switch and help text, and the CL_ constants are positions in the
 * array buildOptions returns.
 */
using com.ixteRio;
using com.ixteRio.utils;
using com.ixteRio.utils.logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using com.ixteRio.server;


namespace com.ixteRio
{
    /// <summary>
    /// Holds one switch's text, its help text and whether the help listing shows it; the
    /// two-argument constructor leaves printHelp at its default of true.
    /// </summary>
    class CommandLineOption
    {
        public CommandLineOption(string _option, string _description)
        {
            option = _option;
            description = _description;
        }

        public CommandLineOption(string _option, string _description, bool _printHelp)
        {
            option = _option;
            description = _description;
            printHelp = _printHelp;
        }

        public string option = "";
        public string description = "";
        public bool printHelp = true;
    }

    public class CuriosityTool
    {

        private static Logger log = LogManager.GetLogger(typeof(CuriosityTool).FullName);

        /// <summary>
        /// Main looks switches up as options[CL_x], so each value must equal the index at which
        /// buildOptions inserts that switch, or the lookup compares against another switch's text.
        /// </summary>
        private static int CL_SOURCE   = 0 ;
        private static int CL_RESET    = 1 ;
        private static int CL_NOP      = 2 ;
        private static int CL_NOH      = 3 ;
        private static int CL_NOUTD    = 4 ;
        private static int CL_SERVER   = 5 ;
        private static int CL_TEST     = 6 ;
        private static int CL_PAUSE    = 7 ;
        private static int CL_ENCODE   = 8 ;


        #region private methods
        private static CommandLineOption[] buildOptions()
        {
            System.Collections.ArrayList optionsList = new System.Collections.ArrayList();

            // ArrayList.Insert needs an index no greater than Count, so the inserts must go in
            // ascending order 0 to 8, each landing at the end; an out-of-order index would throw
            // or shift earlier entries.
            optionsList.Insert(CL_SOURCE, new CommandLineOption("-s", "<source>\tExecute only the specified source"));
            optionsList.Insert(CL_RESET, new CommandLineOption("--reset", "Reset history"));
            optionsList.Insert(CL_NOP, new CommandLineOption("--nop", "Do not activate providers"));
            optionsList.Insert(CL_NOH, new CommandLineOption("--noh", "Do not update the history"));
            optionsList.Insert(CL_NOUTD, new CommandLineOption("--noutd", "Do not check the history"));
            optionsList.Insert(CL_SERVER, new CommandLineOption("--server", "Run Curiosity web server"));
            optionsList.Insert(CL_TEST, new CommandLineOption("-t", "Run in test mode"));
            optionsList.Insert(CL_PAUSE, new CommandLineOption("-w", "Wait for key-pressed after execution end"));
            optionsList.Insert(CL_ENCODE, new CommandLineOption("--encode", "<aClearTextPassword>\tEncode a password and exit"));

            CommandLineOption[] options = new CommandLineOption[optionsList.Count];
            // CopyTo keeps the list order, so options[CL_x] in Main reaches the switch inserted at
            // CL_x.
            optionsList.CopyTo(options);
            return options;
        }

        /// <summary>
        /// Builds the whole text first and writes it once; only switches in the array appear, so
        /// --clean, --studio and the help switches themselves are never listed.
        /// </summary>
        private static void printHelp(CommandLineOption[] options)
        {
            StringBuilder message = new StringBuilder();
            message.Append( Curiosity.appName + " - version: " + Curiosity.version + "\n\n");
            message.Append("Optional parameters:\n");
            foreach (CommandLineOption cmdOption in options)
            {
                if (true == cmdOption.printHelp)
                {
                    message.Append("\t"+cmdOption.option+"\t"+cmdOption.description+"\n");
                }
            }
            System.Console.WriteLine(message.ToString());
        }

        #endregion
        [STAThread]
        static void Main(string[] args)
        {
            log.Info("");
            log.Info("");
            log.Info("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
            log.Info("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
            // Curiosity.getInstance() is first called here, before any switch has been read.
            log.Info( Curiosity.appName + " v. " + Curiosity.version 
                    + " is starting at "
                    + DateTime.Now
                    + " [" 
                    + Curiosity.getInstance().sourcesCount
                    + " total source(s)]...");
            // Switches that only steer this method set these locals; --noh, --nop, --noutd, -s and
            // -t write static fields on Curiosity directly.
            bool isStudioOption = false;
            bool isServerOption = false;
            bool doClean        = false;
            bool doReset        = false;
            bool doPrintHelp    = false;
            bool doPause        = false;
            bool doOnlyEncode   = false;

            CommandLineOption[] options = buildOptions();

            for (int i = 0; i < args.Length; i++)
            {
                // Lowercasing makes "--RESET" match "--reset". Every argument is tested against
                // every switch with no else, so an unknown argument is ignored without any
                // message, and a repeated switch just sets its flag again.
                string curArg = args[i].ToLower();
                log.Debug("Processing command line option:" + curArg);
                // This test comes first and ends the loop with break, so switches after --encode
                // are never read, while those before it have already set their flags or Curiosity
                // fields.
                if (curArg.Equals(options[CL_ENCODE].option))
                {
                    // The switch is matched after lowercasing, but the argument after it is passed
                    // as typed; with nothing after it the help is printed instead.
                    if (i + 1 == args.Length) { doPrintHelp = true; break; }
                    System.Console.WriteLine(PasswordEncoder.encode(args[i+1]));
                    // This flag makes the block after the loop skip every mode, including help.
                    doOnlyEncode = true;
                    break;
                }
                if (curArg.Equals(options[CL_RESET].option))
                    doReset = true;
                if (curArg.Equals(options[CL_SERVER].option))
                    isServerOption = true;
                if (curArg.Equals(options[CL_NOH].option))
                    Curiosity.doNotSaveHistory = true;
                if (curArg.Equals(options[CL_NOP].option))
                    Curiosity.doNotProvide = true;
                if (curArg.Equals(options[CL_NOUTD].option))
                    Curiosity.checkUpToDate = false;
                // The source name is taken from args[i + 1] without lowercasing, so it keeps its
                // case for the exact comparisons against schema names later.
                if (curArg.Equals(options[CL_SOURCE].option))
                {
                    try
                    {
                        // The index is advanced so the source name is not re-read as a switch. A
                        // trailing "-s" hits the catch, which prints the help instead of a run.
                        Curiosity.testActiveSource = args[i + 1]; i++;
                    }
                    catch
                    {
                        doPrintHelp = true;
                    }
                }
                if (curArg.Equals(options[CL_TEST].option))
                    Curiosity.test = true;
                if (curArg.Equals(options[CL_PAUSE].option))
                    doPause = true;
                if (curArg.Equals("--clean"))
                    doClean = true;
                if (curArg.Equals("--studio"))
                    isStudioOption = true;
                // The help switches are matched here by literal text since they have no entry in
                // the options array.
                if (   (curArg.Equals("-h") 
                    || curArg.Equals("--help") 
                    || curArg.Equals("/?")))
                {
                    doPrintHelp = true;
                }
            }

            try
            {
                // Modes are chosen by priority rather than argument order: help beats studio,
                // studio beats server, and server beats the batch, so "--server -h" only prints
                // help.
                if (false == doOnlyEncode)
                {
                    if (doPrintHelp)
                    {
                        printHelp(options);
                    }
                    else if (isStudioOption)
                    {
                        String message = "The option --studio is now depracated; execute instead \"CuriosityStudio.exe\"";
                        log.Fatal(message);
                        System.Windows.Forms.MessageBox.Show(message, "Curiosity warning: option --studio depracated"
                                                            , MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else if (isServerOption)
                    {
                        // The -w pause lives in the last branch only, so server mode ends without
                        // waiting for a key.
                        new CuriosityServer().run();
                    }
                    else
                    {
                        Curiosity curiosity = Curiosity.getInstance();

                        // --clean replaces the batch, so no broker runs, no history is saved and
                        // no report is made, but -w still pauses afterwards.
                        if (doClean)
                        {
                            curiosity.cleanArchives();
                        }
                        else
                        {
                            // The source keys are copied into an ArrayList so Contains can do an
                            // exact, case-sensitive match; an unknown name logs a fatal message
                            // and returns, which also skips the -w pause.
                            if (   (Curiosity.testActiveSource != null)
                                && (Curiosity.testActiveSource.Length > 0)
                                && (false == new System.Collections.ArrayList(curiosity.theSources.Keys).Contains(Curiosity.testActiveSource)))
                            {
                                log.Fatal("The source '" + Curiosity.testActiveSource + "' doesn't exist.");
                                return;
                            }

                            foreach (InfoSourceSchema schema in curiosity.theSources.Values)
                            {
                                // Without -s every batch-enabled schema runs; with -s only the
                                // schema of that name runs, and only if it is batch-enabled,
                                // otherwise the loop does nothing for it without a message.
                                if (   (       (Curiosity.testActiveSource == null) 
                                            || (Curiosity.testActiveSource.Length == 0) 
                                            ||  (true == schema.schemaName.Equals(Curiosity.testActiveSource)) )
                                     && (true == schema.isBatchEnabled()) )
                                {
                                    // Reset happens only for schemas that pass the filter above,
                                    // and before their broker is obtained.
                                    if (doReset)
                                        curiosity.reset(schema);
                                    InfoBroker broker = schema.getBroker(curiosity.theHistory);

                                    // Each schema gets its own document shaped Root/InfoSet; the
                                    // broker fills the InfoSet element, and doActions receives the
                                    // whole document.
                                    XmlDocument buffer = new XmlDocument();

                                    XmlElement rootElement = buffer.CreateElement("Root");

                                    buffer.AppendChild(rootElement);

                                    XmlElement theInfoSetElement = buffer.CreateElement("InfoSet");

                                    rootElement.AppendChild(theInfoSetElement);

                                    bool hasData = false;
                                    try
                                    {
                                        hasData = broker.brokeInfo(theInfoSetElement);
                                    }
                                    catch (Exception ex)
                                    {
                                        // continue drops only this schema's actions; the loop goes
                                        // on with the next schema, and the history is still saved
                                        // afterwards.
                                        log.Error("****>> Broker for source\t" + schema + "\tfailed.\tRoot Cause:\n " + ex + "");
                                        continue;
                                    }
                                    // --nop lets the broker run and fill the buffer but stops the
                                    // actions that would use it.
                                    if (  (true == hasData)
                                        && (false == Curiosity.doNotProvide))
                                    {
                                        try
                                        {
                                            schema.doActions(buffer);
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failing action set is logged and the loop
                                            // continues, so one schema's failure does not stop the
                                            // others.
                                            log.Error("****>> Unable to do actions for source '" + schema.schemaName + "'. Root cause:\n" + ex);
                                        }
                                    }
                                }
                            }

                            // Runs once after all schemas, whether or not some of them failed.
                            Curiosity.saveHistory(curiosity.theHistory);

                            curiosity.theReportCollector.doReport();
                        }

                        if (doPause)
                        {
                            System.Console.WriteLine("Execution ended. Hit 'return' key to exit...");
                            System.Console.ReadLine();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception not caught per schema, such as one from getBroker, saveHistory or
                // the report, ends the run here; in test mode (-t) it is rethrown so it leaves
                // Main.
                log.Fatal("****>> Execution failed. Root cause:\n" + ex);
                if (Curiosity.test)
                    throw (ex);
            }
        }
    }
}
