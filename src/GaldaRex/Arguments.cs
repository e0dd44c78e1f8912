/*
 * Turns command-line words into a mode, two output-format flags, a menu flag, a verbose flag and
 * one command string. ParseInput scans the arguments once: words that start with '-' or '/' are
 * treated as flags, and the other words are joined with spaces into cmdStr. The getters mean
 * something only after ParseInput has run.
 */
using System;

namespace GaldaRex
{
    class Arguments
    {
        /// <summary>
        /// Starts at cli_mode_zero, which ParseInput reads as meaning that no mode flag was seen.
        /// </summary>
        private OperationModes mode;
        private bool jsonSet;
        private bool xmlSet;
        private bool showMenu;
        private bool verbose;
        private string cmdStr;

        public Arguments()
        {
            mode = OperationModes.cli_mode_zero;
            jsonSet = false;
            xmlSet = false;
            showMenu = false;
            verbose = false;
            cmdStr = "";
        }
        
        public OperationModes GetMode()
        {
            return mode;
        }
        public bool GetJsonFlag()
        {
            return jsonSet;
        }
        public bool GetXmlFlag()
        {
            return xmlSet;
        }
        public bool GetShowMenu()
        {
            return showMenu;
        }
        public bool GetVerbose()
        {
            return verbose;
        }
        public string GetCmdStr()
        {
            return cmdStr;
        }

        /// <summary>
        /// Returns false for an unknown flag, or when neither a mode flag nor a command word was
        /// given. Example: {"-menu"} leaves mode at cli_mode_zero and cmdStr empty, so it prints
        /// the error and returns false.
        /// </summary>
        public bool ParseInput(string[] args)
        {
            // No arguments at all show usage, but unlike the help flags they leave verbose false.
            if (args.Length == 0)
            {
                mode = OperationModes.cli_mode_show_usage;
                return true;
            }

            for (int i = 0; i < args.Length; i++)
            {
                // The switch needs an exact, case-sensitive match, so "-JSON" reaches the default
                // branch.
                if ((args[i].IndexOf("-") == 0) || (args[i].IndexOf("/") == 0))
                {
                    switch (args[i])
                    {
                        case "-v":
                        case "-help":
                        case "-?":
                        case "/help":
                        case "/?":
                            verbose = true;
                            mode = OperationModes.cli_mode_show_usage;
                            // Returning here ignores any later arguments: "-json -?" sets jsonSet,
                            // but "-? -json" does not.
                            return true;
                        case "-menu":
                            showMenu = true;
                            break;
                        case "-loop":
                            mode = OperationModes.cli_mode_interactive_loop;
                            break;
                        case "-once":
                            mode = OperationModes.cli_mode_interactive_once;
                            break;
                        case "-event_mode":
                            mode = OperationModes.cli_mode_events;
                            // Words after this flag never reach cmdStr.
                            return true;				
                        case "-json":
                            jsonSet = true;
                            break;
                        case "-xml":
                            xmlSet = true;
                            break;
                        default:
                            Console.WriteLine("Invalid flag value (" + args[i] + ")");
                            return false;
                    }
                    continue;
                }
                // join the remaining arguments to one string
                cmdStr += args[i];
                cmdStr += " ";
            }

            if (cmdStr != "")
            {
                cmdStr = cmdStr.Trim();
            }

            // okay, here we now have what are presumed "normal" operations that we should check
            if (OperationModes.cli_mode_zero == mode)
            {
                if (cmdStr != "")
                {
                    mode = OperationModes.cli_mode_single_input;
                    return true;
                }
                else
                {
                    Console.WriteLine("Error: A command must be given...");
                }
            }
            else if (OperationModes.cli_mode_interactive_once == mode)
            {
                return true;
            }
            else if (OperationModes.cli_mode_interactive_loop == mode)
            {
                return true;
            }

            // Help and event mode have already returned, so only cli_mode_zero with an empty
            // cmdStr gets here.
            return false;
        }
    }
}
