/*
 * Command-line front end for a hotspot service reached through a WCF client. Main builds the
 * client, parses the arguments into an operation mode, turns command text into a Commands value
 * through the Menu, and hands it to ProcessCmd. The command's argument travels in the static
 * cmdArg field, so it must be set before ProcessCmd runs. ProcessCmd calls the service and prints
 * results as "key: value" lines; for start, stop and restart it polls the status through
 * WaitForStatus under a timeout timer. Service failures, rejected sub-arguments and timeouts end
 * the process with exit code -1.
 */
using Ixledor;
using Ixledor.ServiceComms.IxledorNOWServiceClient;
using System;
using System.Net;
using System.Threading;
using System.Timers;

namespace GaldaRex
{
    /// <summary>
    /// All state is static because every path runs from the static Main; the fields below are
    /// shared between Main, ProcessCmd and the status polling helpers.
    /// </summary>
    class Program
    {
        //command time out interval
        private const int timeOutInterval = 120;	//total seconds to wait for a command to timeout after
        /// <summary>
        /// With pollInterval at 5 and timeOutInterval at 120, WaitForStatus makes roughly 24 polls
        /// (120 / 5) before the timer ends the process.
        /// </summary>
        private const int pollInterval = 5;			//Time in seconds between checks of status

        /// <summary>
        /// Command text as resolved by the menu; Main refreshes it, together with cmdArg and cmd,
        /// before each ProcessCmd call in the menu-driven modes.
        /// </summary>
        private static string cmdStr;
        /// <summary>
        /// Argument text for the current command. ProcessCmd reads it from this field, not from a
        /// parameter, so Main must assign it from the menu before each call. The event-mode path
        /// never assigns it, which is harmless because the event_mode case does not read it.
        /// </summary>
        private static string cmdArg;
        /// <summary>
        /// Last resolved command; the interactive loop also reads it after ProcessCmd returns to
        /// decide whether to stop.
        /// </summary>
        private static Commands cmd;
        /// <summary>
        /// Parses the command line once in Main; its mode picks which of Main's blocks runs, and
        /// its verbose flag also controls what Usage prints.
        /// </summary>
        static Arguments userInput = new Arguments();
        /// <summary>
        /// One menu is shared by every mode: it takes input text or displays itself, resolves a
        /// selection, and exposes the resolved command, its text and its argument.
        /// </summary>
        static Menu aMenu = new Menu();
        /// <summary>
        /// Service proxy created at the top of Main and used by ProcessCmd, WaitForStatus and the
        /// event loop; if construction throws, the process exits before anything reads it.
        /// </summary>
        static IxledorWCFClient client;

        /// <summary>
        /// Runs a single command, one menu-driven command, the event loop or a repeating menu loop,
        /// depending on the parsed mode, then returns normally.
        /// </summary>
        public static void Main(string[] args)
        {
            try
            {
                // The proxy is built before the arguments are even parsed, so a construction
                // failure makes everything unreachable, the usage text included.
                client = new IxledorWCFClient();
                
            }
            catch (Exception wcfException)
            {
                Console.WriteLine("Service is down.  (" + wcfException.Message + ")");
                // Exit code -1 is the failure code used throughout; the failure paths in
                // ProcessCmd and WaitForStatus end the process the same way.
                Environment.Exit(-1);
            }

            // On a parse failure the raw arguments are echoed back so the user sees what was
            // rejected. Main then simply returns and does not call Environment.Exit(-1).
            if (!userInput.ParseInput(args))
            {
                string str = "";

                // Builds the echo by appending each argument followed by a space; for the
                // arguments -loop and x it yields "-loop x " before the trim below.
                for (int i = 0; i < args.Length; i++)
                {

                    str = str + args[i];
                    if (i != args.Length)
                    {
                        str = str + " ";
                    }
                }
                // Trim removes the space appended after the last argument, so the echo fits
                // tightly inside the parentheses.
                str = str.Trim();
                Console.WriteLine("Invalid input parameters. (" + str + ")");
                return;
            }

            // The mode checks are separate if statements rather than an else chain, and each one
            // asks userInput for the mode again.
            if (userInput.GetMode() == OperationModes.cli_mode_show_usage)
            {
                // Usage prints and Main returns at once, so no command is dispatched in this mode.
                Usage();
                return;
            }

            if (userInput.GetMode() == OperationModes.cli_mode_events)
            {
                // Event mode skips the menu entirely: the command is fixed here and goes straight
                // to ProcessCmd, which hands control to the event loop.
                cmd = Commands.event_mode;
                ProcessCmd(cmd);
                
            }
 
            if (userInput.GetMode() == OperationModes.cli_mode_single_input)
            {
                // Single-input mode feeds the command text from the arguments straight to the menu
                // without displaying it, then copies the menu's resolution into the shared fields
                // before dispatch.
                aMenu.SetInput(userInput.GetCmdStr());
                aMenu.GetSelection();
                cmdStr = aMenu.GetCmdStr();
                cmdArg = aMenu.GetCmdArg();
                cmd = aMenu.GetCmd();
                ProcessCmd(cmd);
            } 

            if (userInput.GetMode() == OperationModes.cli_mode_interactive_once)
            {
                // With no command text on the command line, the menu is displayed (honouring the
                // show-menu option) and the selection is read from it. Otherwise the given text
                // becomes the menu's input. Either way, ProcessCmd is called once.
                if (userInput.GetCmdStr() == "")
                {
                    aMenu.SetDisplayMenu(userInput.GetShowMenu());
                    aMenu.DisplayMenu();
                    aMenu.GetSelection();
                }
                else
                {
                    aMenu.SetInput(userInput.GetCmdStr());
                    aMenu.GetSelection();
                }

                cmdStr = aMenu.GetCmdStr();
                cmdArg = aMenu.GetCmdArg();
                cmd = aMenu.GetCmd();
                ProcessCmd(cmd);
            }

            if (userInput.GetMode() == OperationModes.cli_mode_interactive_loop)
            {
                // loop_mode ends the repeat loop, and starting limits the use of command text from
                // the arguments to the first pass.
                bool loop_mode = true;
                bool starting = true;

                while (loop_mode) 
                {
                    // On the first pass with command text from the arguments, that text is fed to
                    // the menu instead of displaying it. Every later pass, and a first pass
                    // without such text, displays the menu and reads the selection from it.
                    if (userInput.GetCmdStr() != "" && starting != false)
                    {
                        aMenu.SetInput(userInput.GetCmdStr());
                        starting = false;
                    }
                    else
                    {
                        aMenu.SetDisplayMenu(userInput.GetShowMenu());
                        aMenu.DisplayMenu();
                    }

                    // The selection is resolved and copied into the shared fields before
                    // ProcessCmd, which reads cmdArg from the static field rather than taking it
                    // as a parameter.
                    aMenu.GetSelection();
                    cmdStr = aMenu.GetCmdStr();
                    cmdArg = aMenu.GetCmdArg();
                    cmd = aMenu.GetCmd();

                    ProcessCmd(cmd);

                    // The exit command is dispatched first, so ProcessCmd prints its farewell
                    // before the loop ends. Any other command leads to another pass, unless
                    // ProcessCmd ended the process on an error.
                    if (cmd == Commands.exit_loop_mode)
                    {
                        loop_mode = false;
                        break;
                    }
                    // Replaces the menu's input with a fixed placeholder string before the next
                    // pass, which then goes through the menu-display branch above.
                    aMenu.SetInput("Default Input");
                }
            }
        }

        /// <summary>
        /// Checks a password against the encryption in data. WPA2 needs 8 to 63 characters, each
        /// printable ASCII from 0x20 (space) through 0x7E (tilde). WEP needs 5, 10 or 26
        /// characters, each a hex digit in either case. Any other encryption accepts any password.
        /// A failed rule is thrown, caught below, its message printed and false returned; "secret"
        /// under WPA2 has length 6 and fails the first test.
        /// </summary>
        private static bool validateCliPass(string curPass, IxledorMode data)
        {
            try
            {
                if (data.enc == IxledorAPEncrypt.conn_enc_wpa2) //WPA2
                {
                    if (curPass.Length < 8 || curPass.Length > 63)
                    {
                        throw new Exception("Enter an 8 to 63 character Password");
                    }
                    char[] a = curPass.ToCharArray();
                    foreach (char chk in a)
                    {
                        // The range bounds are the space and tilde characters, so tabs, newlines
                        // and any non-ASCII letter such as 'é' are rejected.
                        if (chk < Convert.ToChar(0x20) || chk > Convert.ToChar(0x7E))
                        {
                            throw new Exception("Password contains invalid character");
                        }
                    }
                }
                else
                {
                    if (data.enc == IxledorAPEncrypt.conn_enc_wep) //WEP
                    {
                        // Only lengths 5, 10 and 26 are allowed, and every character must also be
                        // hex below, so "abcde" and "0123456789" pass while "hello" fails on 'h'.
                        if (curPass.Length != 5 && curPass.Length != 10 && curPass.Length != 26)
                        {
                            throw new Exception("Enter an 5, 10 or 26 character Password");
                        }
                        char[] a = curPass.ToCharArray();
                        foreach (char chk in a)
                        {
                            if (chk >= '0' && chk <= '9') continue;
                            if (chk >= 'A' && chk <= 'F') continue;
                            if (chk >= 'a' && chk <= 'f') continue;
                            throw new Exception("Password contains invalid character");
                        }
                    }
                }
            }
            catch (Exception exx)
            {
                // Each rule's own message reaches the console here; the hotspot start path then
                // prints its generic password error after a false result.
                Console.WriteLine(exx.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when nextToken is one of the hotspot keywords other than inCmd, so a
        /// keyword is never taken as the previous keyword's value. A token equal to inCmd itself is
        /// accepted: ("ssid", "pass") gives false, ("ssid", "home") gives true, and ("ssid",
        /// "ssid") also gives true, because the entry equal to inCmd is counted instead of being
        /// compared. Comparison is exact and case-sensitive, so "PASS" counts as a value.
        /// </summary>
        private static bool isNotAnotherCommand(string inCmd, string nextToken)
        {
            string[] list = {"ssid", "pass", "inet", "wifi", "mode"};
            int count = 0;

            foreach (string k in list)
            {
                if (inCmd == k) count++;
                else
                {
                    if (count > 1)
                    {
                        return false;
                    }
                    if (nextToken == k)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Compares two GUID strings by value rather than as text, so letter case and the braced,
        /// hyphenated or plain format do not matter. An upper-case braced GUID and the same GUID in
        /// lower case without braces compare equal. An empty string on either side, a string that
        /// does not parse, or a null (its Equals call throws inside the try) all yield false.
        /// </summary>
        private static bool compareGuidStrings(string guid1, string guid2)
        {
            Guid g1;
            Guid g2;

            try
            {
                if (!guid1.Equals("") && !guid2.Equals(""))
                {
                    // Trim('\\') strips backslash characters only at the two ends, so a GUID
                    // wrapped in leading and trailing backslashes still parses, while a backslash
                    // elsewhere makes the parse fail and the result false.
                    g1 = new Guid(guid1.Trim('\\'));
                    g2 = new Guid(guid2.Trim('\\'));

                    return g1.Equals(g2);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        //returns true if the adapter has internet connectivity
        private static bool CheckAdapterForInternet(IxledorNOWInterfaceData data)
        {
            // A missing adapter entry counts as having no internet instead of throwing.
            if (data == null)
            {
                return false;
            }
            else
            {
                return data.hasInternet;
            }
        }

        /// <summary>
        /// Prints the one-line synopsis. With the verbose flag it also forces the menu display on
        /// and prints the full command menu, whatever the -menu option said.
        /// </summary>
        private static void Usage()
        {
            Console.WriteLine("GaldaRex [-v] [-menu] [-event_mode] [-once|-loop] command [args]");
            if (userInput.GetVerbose() == true)
            {
                aMenu.SetDisplayMenu(true);
                aMenu.DisplayMenu();
            }
        } 

        /// <summary>
        /// Executes one resolved command against the service and prints the result. The command
        /// comes in as a parameter, but its argument is read from the static cmdArg. Every case
        /// runs inside one try block, so any exception from the service or from argument handling
        /// prints a message and ends the process with -1, even in loop mode. After a case
        /// completes, a blank line is printed.
        /// </summary>
        private static void ProcessCmd(Commands cmd)
        {
            // iClients counts connected clients for the two status cases. internetAdapter stays
            // "Default" unless an adapter matching the stored internet GUID reports internet.
            int iClients = 0;
            string internetAdapter = "Default";

            try
            {
                switch (cmd)
                {
                    case Commands.cfg_get:
                        {
                            // Each read case fetches a fresh state snapshot: the stored hotspot
                            // settings are under state.data, internet-side adapters under
                            // adaptList and access-point adapters under apList.
                            IxledorState state = client.GetState();

                            Console.WriteLine("ssid: " + state.data.ssid);
                            Console.WriteLine("pass: " + state.data.password);
                            // "none" and "auto" are stored as literal words rather than GUIDs, so
                            // they are printed directly. Any other value is resolved to an adapter
                            // name by GUID value, and when no adapter matches, no inet line
                            // appears at all.
                            if (state.data.internetGuid == "none" || state.data.internetGuid == "auto")
                            {
                                Console.WriteLine("inet: " + state.data.internetGuid);
                            }
                            else
                            {
                                foreach (IxledorNOWInterfaceData data in state.adaptList)
                                {
                                    if (compareGuidStrings(data.Guid, state.data.internetGuid))
                                    {
                                        Console.WriteLine("inet: " + data.Name);
                                        break;
                                    }
                                }
                            }
                            // The access-point adapter is found the same way, by comparing GUID
                            // values, and no match means no wifi line is printed.
                            foreach (IxledorNOWInterfaceData data in state.apList)
                            {
                                if (compareGuidStrings(data.Guid,state.data.currentAPGuid))
                                {
                                    Console.WriteLine("wifi: " + data.Name);
                                    break; 
                                }
                            }
                            Console.WriteLine("mode: " + state.data.currentAPMode.mode + ", " + state.data.currentAPMode.enc);
                            Console.WriteLine("");

                        }
                        break;
                    // Same inet resolution as in cfg_get, printed on its own.
                    case Commands.cfg_get_inet:
                        {
                            IxledorState state = client.GetState();

                            if (state.data.internetGuid == "none" || state.data.internetGuid == "auto")
                            {
                                Console.WriteLine("inet: " + state.data.internetGuid);
                            }
                            else
                            {
                                foreach (IxledorNOWInterfaceData data in state.adaptList)
                                {
                                    if (compareGuidStrings(data.Guid, state.data.internetGuid))
                                    {
                                        Console.WriteLine("inet: " + data.Name);
                                        break; //all done
                                    }
                                }
                            }
                        }
                        break;
                    case Commands.cfg_get_mode:
                        {
                            IxledorState state = client.GetState();
                            Console.WriteLine("mode: " + state.data.currentAPMode.mode + ", " + state.data.currentAPMode.enc);
                        }
                        break;
                    case Commands.cfg_get_pass:
                        {
                            IxledorState state = client.GetState();
                            Console.WriteLine("pass: " + state.data.password);
                        }
                        break;
                    case Commands.cfg_get_ssid:
                        {
                            IxledorState state = client.GetState();
                            Console.WriteLine("ssid: " + state.data.ssid);
                        }
                        break;
                    case Commands.cfg_get_wifi:
                        {
                            IxledorState state = client.GetState();
                            foreach (IxledorNOWInterfaceData data in state.apList)
                            {
                                if (compareGuidStrings(data.Guid, state.data.currentAPGuid))
                                {
                                    Console.WriteLine("wifi: " + data.Name);
                                    break; //all done
                                }
                            }
                        }
                        break;
                    case Commands.powermanagement_get:
                        {
                            Console.WriteLine("power_management: " + client.GetPowerManagement());
                        }
                        break;
                    case Commands.powermanagement_set:
                        {
                            // The argument must be exactly "NONE" or "RUNNING" in upper case.
                            // Anything else prints the valid modes, and the break leaves the
                            // switch without calling the service; the trailing blank line is still
                            // printed.
                            PowerManagementState state = PowerManagementState.None;

                            if (cmdArg == "NONE")
                            {
                                state = PowerManagementState.None;
                            }
                            else if (cmdArg == "RUNNING")
                            {
                                state = PowerManagementState.Running;
                            }
                            else
                            {
                                Console.WriteLine("Unknown power management mode '" + cmdArg + "', valid modes are RUNNING and NONE.");
                                break;
                            }
                            client.SetPowerManagement(state);
                        }
                        break;
                    // Lists every internet-side adapter with its name, GUID, MAC and IP, one block
                    // per adapter separated by a blank line.
                    case Commands.interface_list:
                        {
                            IxledorState state = client.GetState();

                            foreach (IxledorNOWInterfaceData data in state.adaptList)
                            {
                                Console.WriteLine(data.Name);
                                Console.WriteLine("guid: " + data.Guid);
                                Console.WriteLine("mac: " + data.Mac);
                                Console.WriteLine("ip: " + data.Ip);
                                Console.WriteLine("");
                            }
                        }
                        break;
                    // Looks up one adapter from a single argument read as a GUID, an IP or a name,
                    // and prints the first match; no match prints nothing.
                    case Commands.interface_info:
                        {
                            IxledorState state = client.GetState();

                            string guidStr = null;
                            string ipStr = null;
                            string nameStr = null;

                            #region str set up
                            try
                            {
                                Guid tmpGuid = new Guid(cmdArg);
                                guidStr = tmpGuid.ToString();
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    IPAddress tmpIP = IPAddress.Parse(cmdArg);
                                    // The parsed address's ToString form, not the raw argument
                                    // text, is what gets compared with data.Ip.
                                    ipStr = tmpIP.ToString();
                                }
                                catch (Exception)
                                {
                                    nameStr = cmdArg;
                                }
                            }
                            #endregion

                            foreach (IxledorNOWInterfaceData data in state.adaptList)
                            {
                                // GUIDs compare by value, while IP and name compare as exact,
                                // case-sensitive strings; the null checks keep unset strings from
                                // matching anything.
                                if 
                                (

                                    (!string.IsNullOrEmpty(guidStr) && compareGuidStrings(guidStr, data.Guid)) ||

                                    (!string.IsNullOrEmpty(ipStr) && ipStr.Equals(data.Ip)) ||

                                    (!string.IsNullOrEmpty(nameStr) && nameStr.Equals(data.Name))
                                )
                                {
                                    Console.WriteLine(data.Name);
                                    Console.WriteLine("guid: " + data.Guid);
                                    Console.WriteLine("mac: " + data.Mac);
                                    Console.WriteLine("ip: " + data.Ip);
                                    break;
                                }
                            }
                        }
                        break;
                    // Starts the hotspot either with the stored settings or with settings changed
                    // by keyword/value pairs (ssid, pass, inet, wifi and mode), given in any
                    // order.
                    case Commands.hotspot_start:
                        {
                            // Split() with no separators splits on whitespace, and consecutive
                            // spaces yield empty words, which match no keyword and are skipped by
                            // the loop.
                            string[] argz = cmdArg.Split();

                            // Each keyword has a Found flag, set when the keyword is seen, and a
                            // ReadValue flag, set when its value is accepted. The pairs are
                            // checked after the loop to decide whether anything was supplied.
                            bool ssidFound = false;
                            bool ssidReadValue = false;
                            bool passFound = false;
                            bool passReadValue = false;
                            bool inetFound = false;
                            bool inetReadValue = false;
                            bool wifiFound = false;
                            bool wifiReadValue = false;
                            bool modeFound = false;
                            bool modeReadValue = false;

                            IxledorState state = client.GetState();

                            // workingConfig starts from the service's current settings, so
                            // keywords not given keep their present values; "pass newsecret1"
                            // changes only the password.
                            HotspotSettings workingConfig = state.data;

                            // A cmdArg equal to the literal "Default Command Arg" takes the
                            // default start at the end. An empty argument still enters the loop,
                            // matches no keyword, and ends at the "no valid sub commands" exit.
                            if (argz.Length != 0 && cmdArg != "Default Command Arg")
                            {
                                // The five keyword checks run in a fixed order (ssid, pass, inet,
                                // wifi, mode), and each one leaves j on the last word of its value,
                                // so the loop's own j++ moves on to the next keyword.
                                for (int j = 0; j < argz.Length; j++)
                                {
                                    // Trace for "ssid Home inet auto": at j=0, ssid matches, j
                                    // becomes 1 and Home is stored, and the later checks see Home
                                    // and skip. The loop's j++ gives 2, inet matches, j becomes 3
                                    // and auto is stored. Unknown words are skipped the same way,
                                    // one per pass.
                                    if (j < argz.Length)
                                    {
                                        if (argz[j] == "ssid")
                                        {
                                            ssidFound = true;
                                            j++;
                                            // Only one word is taken as the SSID, so "ssid My Net"
                                            // stores "My" and then skips "Net" as an unknown word.
                                            // A missing value, or another keyword in its place,
                                            // ends the process.
                                            if (j < (argz.Length) && isNotAnotherCommand("ssid", argz[j]))
                                            {
                                                workingConfig.ssid = argz[j];
                                                ssidReadValue = true;
                                            }
                                            else
                                            {
                                                Console.WriteLine("Must pass new ssid value after 'ssid' flag.");
                                                Environment.Exit(-1);
                                            }
                                        }
                                    }

                                    if (j < argz.Length)
                                    {
                                        if (argz[j] == "pass")
                                        {
                                            passFound = true;
                                            j++;
                                            // The password is a single word too; it is checked
                                            // against the encryption rules only after the loop,
                                            // once any mode keyword has been applied.
                                            if (j < (argz.Length) && isNotAnotherCommand("pass", argz[j]))
                                            {
                                                workingConfig.password = argz[j];
                                                passReadValue = true;
                                            }
                                            else
                                            {
                                                Console.WriteLine("Must pass new password value after 'pass' flag.");
                                                Environment.Exit(-1);
                                            }
                                        }
                                    }

                                    if (j < argz.Length)
                                    {
                                        if (argz[j] == "inet")
                                        {
                                            inetFound = true;
                                            j++;
                                            if (j < (argz.Length) && isNotAnotherCommand("inet", argz[j]))
                                            {
                                                // none and auto are accepted in any case and stored
                                                // lower-cased, which matches the exact lower-case
                                                // comparisons made by the cfg_get cases.
                                                if (argz[j].ToLower().Equals("none") || argz[j].ToLower().Equals("auto"))
                                                {
                                                    workingConfig.internetGuid = argz[j].ToLower();
                                                    inetReadValue = true;
                                                }
                                                else
                                                {
                                                    // Any other value is classified like
                                                    // interface_info's argument: first as a GUID, then
                                                    // as an IP, then as an adapter name.
                                                    string guidStr = null;
                                                    string ipStr = null;
                                                    string nameStr = null;

                                                    #region str set up
                                                    try
                                                    {
                                                        Guid tmpGuid = new Guid(argz[j]);
                                                        guidStr = tmpGuid.ToString();
                                                    }
                                                    catch (Exception)
                                                    {
                                                        try
                                                        {
                                                            IPAddress tmpIP = IPAddress.Parse(argz[j]);
                                                            ipStr = tmpIP.ToString();
                                                        }
                                                        catch (Exception)
                                                        {
                                                            //check if there are more param words
                                                            string tmpName = "";
                                                            // A name may span several words: from the current
                                                            // word onward, each word is joined with a single
                                                            // space until a keyword or the end. For "inet Local
                                                            // Area Connection wifi X", the name is "Local Area
                                                            // Connection" and the collection stops at "wifi".
                                                            for (int k = j; (k < (argz.Length)); k++)
                                                            {
                                                                if (isNotAnotherCommand("inet", argz[k]))
                                                                {
                                                                    tmpName = tmpName + argz[k];
                                                                    tmpName = tmpName + " ";
                                                                    // j rests on the name's last word, as after a
                                                                    // one-word value, so the loop's own j++ reads the
                                                                    // next keyword.
                                                                    j = k;
                                                                }
                                                                else
                                                                {
                                                                    break;
                                                                }
                                                            }
                                                            // Trim removes the space appended after the final
                                                            // word, so the result can equal an adapter's Name
                                                            // exactly.
                                                            tmpName = tmpName.Trim();
                                                            nameStr = tmpName;
                                                        }
                                                    }
                                                    #endregion

                                                    // Matches against the internet-side adapter list.
                                                    // For an IP or a name, guidStr is filled from the
                                                    // first adapter whose Ip or Name equals it exactly,
                                                    // so the stored value is that adapter's own GUID
                                                    // string.
                                                    foreach (IxledorNOWInterfaceData data in state.adaptList)
                                                    {
                                                        if (!string.IsNullOrEmpty(guidStr) && compareGuidStrings(guidStr, data.Guid))
                                                        {
                                                            break;
                                                        }
                                                        if
                                                        (
                                                            (!string.IsNullOrEmpty(ipStr) && ipStr.Equals(data.Ip))
                                                            ||
                                                            (!string.IsNullOrEmpty(nameStr) && nameStr.Equals(data.Name))
                                                        )
                                                        {
                                                            guidStr = data.Guid;
                                                            break;
                                                        }
                                                    }
                                                    // guidStr is empty here only when an IP or a name
                                                    // matched no adapter; that ends the process with the
                                                    // unmatched value echoed.
                                                    if (string.IsNullOrEmpty(guidStr))
                                                    {
                                                        if (nameStr != null && !(nameStr.Equals("")))
                                                        {
                                                            Console.WriteLine("Invalid inet adapter : " + nameStr);
                                                            Environment.Exit(-1);
                                                        }
                                                        else
                                                        {
                                                            // This path is reached for an unmatched IP.
                                                            Console.WriteLine("Invalid inet adapter : " + argz[j]);
                                                            Environment.Exit(-1);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A GUID typed by the user is stored in
                                                        // Guid.ToString form, which is lower case with
                                                        // hyphens and no braces.
                                                        workingConfig.internetGuid = guidStr;
                                                        inetReadValue = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                Console.WriteLine("Must pass new inet value after 'inet' flag.");
                                                Environment.Exit(-1);
                                            }
                                        }
                                    }

                                    // wifi mirrors inet without the none and auto words: the same
                                    // GUID, IP or multi-word name resolution, but against the
                                    // access-point adapter list, storing currentAPGuid.
                                    if (j < argz.Length)
                                    {
                                        if (argz[j] == "wifi")
                                        {
                                            wifiFound = true;
                                            j++;
                                            if (j < (argz.Length) && isNotAnotherCommand("wifi", argz[j]))
                                            {
                                                string guidStr = null;
                                                string ipStr = null;
                                                string nameStr = null;

                                                #region str set up
                                                try
                                                {
                                                    Guid tmpGuid = new Guid(argz[j]);
                                                    guidStr = tmpGuid.ToString();
                                                }
                                                catch (Exception)
                                                {
                                                    try
                                                    {
                                                        IPAddress tmpIP = IPAddress.Parse(argz[j]);
                                                        ipStr = tmpIP.ToString();
                                                    }
                                                    catch (Exception)
                                                    {
                                                        //check if there are more param words
                                                        string tmpName = "";
                                                        // Same multi-word name collection as for inet,
                                                        // stopping at the next keyword and leaving j on the
                                                        // name's last word.
                                                        for (int k = j; (k < (argz.Length)); k++)
                                                        {
                                                            if (isNotAnotherCommand("wifi", argz[k]))
                                                            {
                                                                tmpName = tmpName + argz[k];
                                                                tmpName = tmpName + " ";
                                                                j = k;
                                                            }
                                                            else
                                                            {
                                                                break;
                                                            }
                                                        }
                                                        tmpName = tmpName.Trim();
                                                        nameStr = tmpName;
                                                    }
                                                }
                                                #endregion

                                                // Only access-point adapters are searched here, so
                                                // an internet-side adapter's name or IP is rejected
                                                // for wifi.
                                                foreach (IxledorNOWInterfaceData data in state.apList)
                                                {
                                                    if (!string.IsNullOrEmpty(guidStr) && compareGuidStrings(guidStr, data.Guid))
                                                    {
                                                        break;
                                                    }
                                                    if
                                                    (
                                                        (!string.IsNullOrEmpty(ipStr) && ipStr.Equals(data.Ip))
                                                        ||
                                                        (!string.IsNullOrEmpty(nameStr) && nameStr.Equals(data.Name))
                                                    )
                                                    {
                                                        guidStr = data.Guid;
                                                        break;
                                                    }
                                                }
                                                if (string.IsNullOrEmpty(guidStr))
                                                {
                                                    if (nameStr != null && !(nameStr.Equals("")))
                                                    {
                                                        Console.WriteLine("Invalid wifi adapter : " + nameStr);
                                                        Environment.Exit(-1);
                                                    }
                                                    else
                                                    {
                                                        Console.WriteLine("Invalid wifi adapter : " + argz[j]);
                                                        Environment.Exit(-1);
                                                    }
                                                }
                                                else
                                                {
                                                    // Setting currentAPGuid here matters to a later mode
                                                    // keyword: the mode check looks up supported modes
                                                    // on whichever adapter this field names at that
                                                    // point.
                                                    workingConfig.currentAPGuid = guidStr;
                                                    wifiReadValue = true;
                                                }
                                            }
                                            else
                                            {
                                                Console.WriteLine("Must pass new wifi value after 'wifi' flag.");
                                                Environment.Exit(-1);
                                            }
                                        }
                                    }

                                    if (j < argz.Length)
                                    {
                                        if (argz[j] == "mode")
                                        {
                                            modeFound = true;
                                            j++;
                                            if (j < (argz.Length) && isNotAnotherCommand("mode", argz[j]))
                                            {
                                                // The value is "mode,enc" with no spaces, as in
                                                // "AP,WPA2"; anything that does not split into
                                                // exactly two parts fails the check below.
                                                string[] ModeEncCoupled = argz[j].Split(',');
                                                bool modeAndEncryptFound = false;

                                                if (ModeEncCoupled.Length == 2)
                                                {
                                                    string mode = ModeEncCoupled[0];
                                                    string enc = ModeEncCoupled[1];

                                                    IxledorMode setMode = new IxledorMode();

                                                    // Mode and encryption words are case-sensitive. Only
                                                    // "AP" selects access-point mode, and any other word
                                                    // selects ad hoc. "WPA2" and "WEP" select those
                                                    // ciphers, and any other word, such as "NONE",
                                                    // selects open. So "AdHoc,NONE" becomes ad hoc with
                                                    // open encryption.
                                                    if (mode.Equals("AP"))
                                                    {
                                                        setMode.mode = IxledorAPMode.conn_mode_ap;
                                                    }
                                                    else
                                                    {
                                                        setMode.mode = IxledorAPMode.conn_mode_adhoc;
                                                    }
                                                    if (enc.Equals("WPA2"))
                                                    {
                                                        setMode.enc = IxledorAPEncrypt.conn_enc_wpa2;
                                                    }
                                                    else if (enc.Equals("WEP"))
                                                    {
                                                        setMode.enc = IxledorAPEncrypt.conn_enc_wep;
                                                    }
                                                    else
                                                    {
                                                        setMode.enc = IxledorAPEncrypt.conn_enc_open;
                                                    }

                                                    // The requested pair is accepted only if the adapter
                                                    // named by workingConfig.currentAPGuid lists it in
                                                    // SupportedModes. That GUID reflects a wifi keyword
                                                    // only if wifi came first: "wifi X mode AP,WPA2"
                                                    // checks X, while "mode AP,WPA2 wifi X" checks the
                                                    // previously configured adapter.
                                                    foreach (IxledorNOWInterfaceData data in state.apList)
                                                    {
                                                        if (compareGuidStrings(data.Guid, workingConfig.currentAPGuid))
                                                        {
                                                            foreach (IxledorMode cMode in data.SupportedModes)
                                                            {
                                                                if (cMode.mode == setMode.mode && cMode.enc == setMode.enc)
                                                                {
                                                                    workingConfig.currentAPMode.enc = setMode.enc;
                                                                    workingConfig.currentAPMode.mode = setMode.mode;
                                                                    modeAndEncryptFound = true;
                                                                    modeReadValue = true;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        // The outer break stops the adapter scan once a
                                                        // supported pair has been applied.
                                                        if (modeAndEncryptFound) break;
                                                    }
                                                }
                                                // An unsupported or malformed mode is reported and
                                                // stops the start, as an unknown adapter does.
                                                if (!modeAndEncryptFound)
                                                {
                                                    Console.WriteLine("Invalid mode: format is mode [AdHoc|AP],[WPA2|WEP|NONE]");
                                                    Environment.Exit(-1);
                                                }
                                            }
                                            else
                                            {
                                                Console.WriteLine("Must pass new mode value after 'mode' flag.");
                                                Environment.Exit(-1);
                                            }
                                        }
                                    }
                                }

                                // Proceeds when at least one keyword came with an accepted value.
                                // Every keyword seen without an accepted value has already ended
                                // the process.
                                if 
                                (
                                    (ssidFound && ssidReadValue != false)
                                    || (passFound && passReadValue != false)
                                    || (inetFound && inetReadValue != false)
                                    || (wifiFound && wifiReadValue != false)
                                    || (modeFound && modeReadValue != false)
                                )
                                {
                                    // The password is validated only when pass was given, and
                                    // against the final mode: "mode AP,WEP pass abcde" is checked
                                    // under WEP rules, and five hex digits pass.
                                    if (passFound)
                                    {
                                        //validate the new pass here

                                        passReadValue = validateCliPass(workingConfig.password, workingConfig.currentAPMode);
                                        if (!passReadValue)
                                        {
                                            Console.WriteLine("Invalid password for your encryption method.");
                                            Environment.Exit(-1);
                                        }
                                    }
                                    // The full working settings are echoed before they are sent,
                                    // including the values left unchanged from the service.
                                    Console.WriteLine("Starting hotspot...with new values.");
                                    Console.WriteLine("ssid:" + workingConfig.ssid);
                                    Console.WriteLine("pass:" + workingConfig.password);
                                    Console.WriteLine("inet:" + workingConfig.internetGuid);
                                    Console.WriteLine("wifi:" + workingConfig.currentAPGuid);
                                    Console.WriteLine("mode:" + workingConfig.currentAPMode.mode + "," + workingConfig.currentAPMode.enc);
 
                                    // StartWith sends the whole working configuration.
                                    // WaitForStatus then blocks until the service reports started,
                                    // or settles in another state and its error is shown, or the
                                    // timeout ends the process.
                                    client.StartWith(workingConfig);
                                    WaitForStatus(IxledorNOWStatus.status_Started);
                                }
                                else
                                {
                                    Console.WriteLine("hotspot start: no valid sub commands given");
                                    Environment.Exit(-1);
                                }
                            }
                            else
                            {
                                // No usable argument, so the service starts with its stored
                                // settings and the same wait for the started state follows.
                                Console.WriteLine("Starting hotspot...default");
                                client.Start();
                                WaitForStatus(IxledorNOWStatus.status_Started);
                            }
                        }
                        break;
                    // Stop blocks in WaitForStatus like start and restart do; here the awaited
                    // state is stopped.
                    case Commands.hotspot_stop:
                        {
                            Console.WriteLine("Stopping hotspot...");
                            client.Stop();
                            WaitForStatus(IxledorNOWStatus.status_Stopped);
                        }
                        break;
                    case Commands.hotspot_restart:
                        {
                            Console.WriteLine("Restarting hotstpot...");
                            // Reload is followed by a wait for the started state, so a restart
                            // that settles in stopped or error prints the service's last error.
                            client.Reload();
                            WaitForStatus(IxledorNOWStatus.status_Started);
                        }
                        break;
                    case Commands.hotspot_status:
                        {
                            // Prints the status, then the IP of the configured internet adapter
                            // when it reports internet, the upstream provider name from GetInfo,
                            // and the number of clients in the connected state.
                            Console.WriteLine(client.GetStatus().ToString());

                            foreach (IxledorNOWClientData data in client.GetClients())
                            {
                                if (data.state == IxledorNOWClientState.CLIENT_STATE_CONNECTED)
                                {
                                    iClients++;
                                }
                            }
                            IxledorState state = client.GetState();
                            
                            foreach (IxledorNOWInterfaceData data in state.adaptList)
                            {
                                // If the stored GUID is "none" or "auto", or names no adapter
                                // with internet, it prints "Default".
                                if (compareGuidStrings(state.data.internetGuid, data.Guid))
                                {
                                    if (CheckAdapterForInternet(data))
                                    {
                                        internetAdapter = data.Ip;
                                    }
                                }
                            }

                            Console.WriteLine("internet: " + internetAdapter);
                            // upstreamInterface may be null, in which case fixed text is printed
                            // instead of a provider name.
                            IxledorInfo info = client.GetInfo();
                            if (info.upstreamInterface != null)
                            {
                                Console.WriteLine("provider: " + info.upstreamInterface.Name);
                            }
                            else
                            {
                                    Console.WriteLine("provider: " + "No provider");
                            }

                            Console.WriteLine("clients: " + iClients);
                        }
                        break;
                    case Commands.hotspot_status_clients:
                        {
                            // Counts only clients in the connected state.
                            foreach (IxledorNOWClientData data in client.GetClients())
                            {
                                if (data.state == IxledorNOWClientState.CLIENT_STATE_CONNECTED)
                                {
                                    iClients++;
                                }
                            }
                            Console.WriteLine("clients: " + iClients);
                        }
                        break;
                    case Commands.hotspot_lasterror:
                        {
                            // Shows the error record of the last service result, in the same
                            // three-line format WaitForStatus prints on failure.
                            DisplayError(client.GetLastResult().err);
                        }
                        break;
                    case Commands.client_list:
                        {
                            // Lists every client whose state is not blocked; the next three cases
                            // filter to connected, known and blocked clients respectively, with
                            // the same output block.
                            foreach (IxledorNOWClientData data in client.GetClients())
                            {
                                if (data.state != IxledorNOWClientState.CLIENT_STATE_BLOCKED)
                                {
                                    Console.WriteLine("client: " + data.MacString);
                                    Console.WriteLine("vendor: " + data.vendor);
                                    Console.WriteLine("hostname: " + data.hostname);
                                    Console.WriteLine("state: " + data.state.ToString());
                                    Console.WriteLine("datefirstseen" + data.datefirstseen);
                                    Console.WriteLine("datefirstconnected: " + data.dateconnected);
                                    Console.WriteLine("secondsconnected: " + data.secondsConnected);
                                    Console.WriteLine("totalconnections: " + data.totalConnections);
                                    Console.WriteLine("access.internet: " + data.accessRights.Internet);
                                    Console.WriteLine("access.local: " + data.accessRights.Local);
                                    Console.WriteLine("");
                                }
                            }
                        }
                        break;
                    case Commands.client_list_connected:
                        {
                            foreach (IxledorNOWClientData data in client.GetClients())
                            {
                                if (data.state == IxledorNOWClientState.CLIENT_STATE_CONNECTED)
                                {
                                    Console.WriteLine("client: " + data.MacString);
                                    Console.WriteLine("vendor: " + data.vendor);
                                    Console.WriteLine("hostname: " + data.hostname);
                                    Console.WriteLine("state: " + data.state.ToString());
                                    Console.WriteLine("datefirstseen" + data.datefirstseen);
                                    Console.WriteLine("datefirstconnected: " + data.dateconnected);
                                    Console.WriteLine("secondsconnected: " + data.secondsConnected);
                                    Console.WriteLine("totalconnections: " + data.totalConnections);
                                    Console.WriteLine("access.internet: " + data.accessRights.Internet);
                                    Console.WriteLine("access.local: " + data.accessRights.Local);
                                    Console.WriteLine("");
                                }
                            }
                        }
                        break;
                    case Commands.client_list_disconnected:
                        {
                            foreach (IxledorNOWClientData data in client.GetClients())
                            {
                                if (data.state == IxledorNOWClientState.CLIENT_STATE_KNOWN)
                                {
                                    Console.WriteLine("client: " + data.MacString);
                                    Console.WriteLine("vendor: " + data.vendor);
                                    Console.WriteLine("hostname: " + data.hostname);
                                    Console.WriteLine("state: " + data.state.ToString());
                                    Console.WriteLine("datefirstseen" + data.datefirstseen);
                                    Console.WriteLine("datefirstconnected: " + data.dateconnected);
                                    Console.WriteLine("secondsconnected: " + data.secondsConnected);
                                    Console.WriteLine("totalconnections: " + data.totalConnections);
                                    Console.WriteLine("access.internet: " + data.accessRights.Internet);
                                    Console.WriteLine("access.local: " + data.accessRights.Local);
                                    Console.WriteLine("");
                                }
                            }
                        }
                        break;
                    case Commands.client_list_blocked:
                        {
                            foreach (IxledorNOWClientData data in client.GetClients())
                            {
                                if (data.state == IxledorNOWClientState.CLIENT_STATE_BLOCKED)
                                {
                                    Console.WriteLine("client: " + data.MacString);
                                    Console.WriteLine("vendor: " + data.vendor);
                                    Console.WriteLine("hostname: " + data.hostname);
                                    Console.WriteLine("state: " + data.state.ToString());
                                    Console.WriteLine("datefirstseen" + data.datefirstseen);
                                    Console.WriteLine("datefirstconnected: " + data.dateconnected);
                                    Console.WriteLine("secondsconnected: " + data.secondsConnected);
                                    Console.WriteLine("totalconnections: " + data.totalConnections);
                                    Console.WriteLine("access.internet: " + data.accessRights.Internet);
                                    Console.WriteLine("access.local: " + data.accessRights.Local);
                                    Console.WriteLine("");
                                }
                            }
                        }
                        break;
                    case Commands.client_info:
                        {
                            foreach (IxledorNOWClientData data in client.GetClients())
                            {
                                // Matches the MAC exactly as typed, case and separators included,
                                // and prints every client with that MAC rather than stopping at
                                // the first.
                                if (data.MacString == cmdArg)
                                {
                                    Console.WriteLine("client: " + data.MacString);
                                    Console.WriteLine("vendor: " + data.vendor);
                                    Console.WriteLine("hostname: " + data.hostname);
                                    Console.WriteLine("state: " + data.state.ToString());
                                    Console.WriteLine("datefirstseen" + data.datefirstseen);
                                    Console.WriteLine("datefirstconnected: " + data.dateconnected);
                                    Console.WriteLine("secondsconnected: " + data.secondsConnected);
                                    Console.WriteLine("totalconnections: " + data.totalConnections);
                                    Console.WriteLine("access.internet: " + data.accessRights.Internet);
                                    Console.WriteLine("access.local: " + data.accessRights.Local);
                                    Console.WriteLine("");
                                }
                            }
                        }
                        break;
                    case Commands.client_access_local:
                        {
                            // One word queries and two words set. "default" targets the service's
                            // default access rights, and any other first word is taken as a client
                            // MAC. "default allow" sets Local to true, and a MAC followed by
                            // "disallow" clears it for that client. Any other word count does
                            // nothing.
                            string[] accessSplit = cmdArg.Split();
                            if (accessSplit.Length == 1)
                            {
                                if (accessSplit[0].Equals("default"))
                                {
                                    ClientAccessRights default_access = client.GetDefaultClientAccessRights();
                                    Console.WriteLine("access.local: " + default_access.Local);
                                }
                                else
                                {
                                    foreach (IxledorNOWClientData data in client.GetClients())
                                    {
                                        if (data.MacString == accessSplit[0])
                                        {
                                            Console.WriteLine("access.local: " + data.accessRights.Local);
                                        }
                                    }
                                }
                            }
                            else if (accessSplit.Length == 2)
                            {
                                if (accessSplit[0].Equals("default"))
                                {
                                    ClientAccessRights default_access = client.GetDefaultClientAccessRights();
                                    // A second word other than allow or disallow leaves the
                                    // default rights unchanged, but SetDefaultClientAccessRights
                                    // is still called with them.
                                    if (accessSplit[1].Equals("allow"))
                                    {
                                        default_access.Local = true;
                                    }
                                    else if (accessSplit[1].Equals("disallow"))
                                    {
                                        default_access.Local = false;
                                    }
                                    client.SetDefaultClientAccessRights(default_access);
                                }
                                else
                                {
                                    foreach (IxledorNOWClientData data in client.GetClients())
                                    {
                                        if (data.MacString == accessSplit[0])
                                        {
                                            // For a client, an unknown second word sends nothing
                                            // to the service.
                                            if (accessSplit[1].Equals("allow"))
                                            {
                                                client.SetClientAccessLocal(data, true);
                                            }
                                            else if (accessSplit[1].Equals("disallow"))
                                            {
                                                client.SetClientAccessLocal(data, false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case Commands.client_access_internet:
                        {
                            // Same argument rules as client_access_local, applied to the Internet
                            // right instead of Local.
                            string[] accessSplit = cmdArg.Split();
                            if (accessSplit.Length == 1)
                            {
                                if (accessSplit[0].Equals("default"))
                                {
                                    ClientAccessRights default_access = client.GetDefaultClientAccessRights();
                                    Console.WriteLine("access.internet: " + default_access.Internet);
                                }
                                else
                                {
                                    foreach (IxledorNOWClientData data in client.GetClients())
                                    {
                                        if (data.MacString == accessSplit[0])
                                        {
                                            Console.WriteLine("access.internet: " + data.accessRights.Internet);
                                        }
                                    }
                                }
                            }
                            else if (accessSplit.Length == 2)
                            {
                                if (accessSplit[0].Equals("default"))
                                {
                                    ClientAccessRights default_access = client.GetDefaultClientAccessRights();
                                    if (accessSplit[1].Equals("allow"))
                                    {
                                        default_access.Internet = true;
                                    }
                                    else if (accessSplit[1].Equals("disallow"))
                                    {
                                        default_access.Internet = false;
                                    }
                                    client.SetDefaultClientAccessRights(default_access);
                                }
                                else
                                {
                                    foreach (IxledorNOWClientData data in client.GetClients())
                                    {
                                        if (data.MacString == accessSplit[0])
                                        {
                                            if (accessSplit[1].Equals("allow"))
                                            {
                                                client.SetClientAccessInternet(data, true);
                                            }
                                            else if (accessSplit[1].Equals("disallow"))
                                            {
                                                client.SetClientAccessInternet(data, false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case Commands.client_remove:
                        {
                            foreach (IxledorNOWClientData data in client.GetClients())
                            {
                                // Only clients in the known state with the exact MAC are removed;
                                // connected or blocked entries with that MAC are left alone.
                                if ((data.MacString == cmdArg) && (data.state == IxledorNOWClientState.CLIENT_STATE_KNOWN))
                                {
                                    client.RemoveClientData(data);
                                }
                            }
                        }
                        break;
                    case Commands.upnp_server:
                        {
                            // The configured setting and the running state come from two separate
                            // service calls and are printed as two lines.
                            bool serverOn = client.GetUPnPServer();
                            bool isRunning = client.IsUPnPServerRunning();

                            Console.WriteLine("upnp server: " + (serverOn ? "on": "off"));
                            Console.WriteLine("upnp running: " + (isRunning ? "running" : "not running"));
                        }
                        break;
                    case Commands.upnp_server_onoff:
                        {
                            if (client.GetUPnPServer())
                            {
                                Console.WriteLine("upnp server: on");
                            }
                            else
                            {
                                Console.WriteLine("upnp server: off");
                            }
                        }
                        break;
                    case Commands.upnp_server_set_onoff:
                        {
                            // The setter is called only when the requested value differs from the
                            // current one; arguments other than "on" and "off" are ignored without
                            // a message.
                            if ((cmdArg == "on") && client.GetUPnPServer() == false)
                            {
                                client.SetUseUPnPServer(true);
                            }
                            if ((cmdArg == "off") && (client.GetUPnPServer()))
                            {
                                client.SetUseUPnPServer(false);
                            }
                        }
                        break;
                    case Commands.upnp_forwarding:
                        {
                            bool isEnabled = client.GetUPnPForwarding();
                            bool hasForwardServer = client.HaveUPnPForwardingServer();
                            Console.WriteLine("upnp forwarding: " + (isEnabled ? "on" : "off"));
                            Console.WriteLine("upnp upstream: " + (hasForwardServer ? "present" : "none"));
                        }
                        break;
                    case Commands.upnp_forwarding_upstream : 
                        {
                            bool hasForwardServer = client.HaveUPnPForwardingServer();
                            Console.WriteLine("upnp upstream: " + (hasForwardServer ? "present" : "none"));
                        }
                        break;
                    case Commands.upnp_forwarding_onoff:
                        {
                            bool isEnabled = client.GetUPnPForwarding();
                            if (isEnabled)
                            {
                                Console.WriteLine("upnp forwarding: on");
                            }
                            else
                            {
                                Console.WriteLine("upnp forwarding: off");
                            }
                        }
                        break;
                    case Commands.upnp_forwarding_set_onoff:
                        {
                            // Changes the setting only on a real transition, then echoes cmdArg as
                            // given, whatever its value, instead of reading the setting back.
                            if (client.GetUPnPForwarding())
                            {
                                if (cmdArg == "off")
                                {
                                    client.SetUPnPForwarding(false);
                                }
                            }
                            else if (cmdArg == "on")
                            {
                                client.SetUPnPForwarding(true);
                            }
                            Console.WriteLine("upnp forwarding: " + cmdArg);
                        }
                        break;
                    case Commands.nxdomain_onoff:
                        {
                            Console.WriteLine("nxdomain: " + client.GetNxDomainHandling().ToString());
                        }
                        break;
                    case Commands.nxdomain_set_onoff:
                        {
                            // Changes the state only on an on-to-off or off-to-on transition, then
                            // reads it back, so the printed value comes from the service, not from
                            // the argument.
                            NxDomainState current = client.GetNxDomainHandling();
                            if (NxDomainState.Enabled == current && cmdArg == "off")
                            {
                                client.SetNxDomainHandling(NxDomainState.Disabled);
                            }
                            if (NxDomainState.Disabled == current && cmdArg == "on")
                            {
                                client.SetNxDomainHandling(NxDomainState.Enabled);
                            }
                            Console.WriteLine("nxdomain: " + client.GetNxDomainHandling().ToString());

                        }
                        break;
                    case Commands.pause_policy_get:
                        {
                            Console.WriteLine("pause_policy: " + client.GetPausePolicy().ToString());
                        }
                        break;
                    case Commands.pause_policy_set:
                        {
                            // Only upper-case "NEVER" or "ONNOINTERNET" are accepted; an unknown
                            // word breaks out of the switch before SetPausePolicy, as in
                            // powermanagement_set.
                            IxledorPausePolicy policy = IxledorPausePolicy.PausePolicyNever;

                            if (cmdArg == "NEVER")
                            {
                                policy = IxledorPausePolicy.PausePolicyNever;
                            }
                            else if (cmdArg == "ONNOINTERNET")
                            {
                                policy = IxledorPausePolicy.PausePolicyNoInternet;
                            }
                            else
                            {
                                Console.WriteLine("Unknown pause policy mode '" + cmdArg + "', valid modes are NEVER and ONNOINTERNET.");
                                break;
                            }
                            client.SetPausePolicy(policy);

                        }
                        break;
                    case Commands.all_errors:
                        {
                            DumpErrorCodes();
                        }
                        break;
                    case Commands.event_mode:
                        {
                            // Control stays in EventMode's constructor for as long as it runs;
                            // ProcessCmd continues to the trailing blank line only after it
                            // returns.
                            EnterEventLoop();
                        }
                        break;
                    case Commands.exit_loop_mode:
                        {
                            // This case only prints; Main's loop checks for this command itself
                            // and stops repeating.
                            Console.WriteLine("Exiting...");
                        }
                        break;
                    default:
                         // Reached for any Commands value that has no case here.
                         Console.WriteLine("ERROR: Bottom of main switch case block");
                        break;
                }
                Console.WriteLine("");
            }
            catch (Exception ex)
            {
                // One catch serves every case: it names ProcessCmd and the exception text, then
                // ends the process with -1, even from the interactive loop.
                Console.WriteLine("Error getting data from WCF client.  ProcessCmd()");
                Console.WriteLine("  Message (" + ex.Message + ")");
                Environment.Exit(-1);
            }
        } //end of ProcessCmd

        /// <summary>
        /// Polls GetStatus every pollInterval seconds until it equals statusToWaitFor, printing a
        /// dot per poll. A one-shot timer armed for timeOutInterval seconds (120 000 ms) ends the
        /// process if the wait lasts that long. If the status settles on stopped, started or error
        /// without being the target, the last result's error is shown and the wait ends. For
        /// example, waiting for started after StartWith and seeing stopped prints why the start
        /// failed.
        /// </summary>
        static void WaitForStatus(IxledorNOWStatus statusToWaitFor)
        {
            System.Timers.Timer timeOutTimer = new System.Timers.Timer(timeOutInterval * 1000);
            // AutoReset false makes the timer fire at most once, and disabling it on both exit
            // paths keeps it from firing after the wait is over.
            timeOutTimer.AutoReset = false;
            // Elapsed is raised on a thread-pool thread, so TimeOutElapsed can end the process
            // while this thread is sleeping in the loop.
            timeOutTimer.Elapsed += new ElapsedEventHandler(TimeOutElapsed);
            timeOutTimer.Enabled = true;

            try
            {
                while (true)
                {
                    // Any exception from the status call leaves the loop through the catch below
                    // and ends the process with -1.
                    IxledorNOWStatus state = client.GetStatus();

                    if (state == statusToWaitFor)
                    {
                        timeOutTimer.Enabled = false;
                        Console.WriteLine("");
                        break;
                    }
                    // This test runs after the target test, so a settled state that reaches it is
                    // one other than the awaited state.
                    if (state == IxledorNOWStatus.status_Stopped || state == IxledorNOWStatus.status_Started || state == IxledorNOWStatus.status_Error)
                    {
                        IxledorNOWResult result = client.GetLastResult();
                        DisplayError(result.err);
                        timeOutTimer.Enabled = false;
                        break;
                    }
                    
                        Console.Write(".");
                        // The sleep blocks this thread for five seconds between polls, while the
                        // timeout timer keeps counting in the background.
                        Thread.Sleep(pollInterval * 1000);	//poll the service every [pollInterval] seconds
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error getting data from WCF client.  CheckStatus()");
                Console.WriteLine("  Message (" + ex.Message + ")");
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Runs on the timer's thread and ends the whole process with -1, whatever the main thread
        /// is doing at the time.
        /// </summary>
        private static void TimeOutElapsed(Object sender, ElapsedEventArgs e)
        {
            Console.WriteLine("Reply timed out. Exiting...");
            Environment.Exit(-1);
        }
        
        private static void EnterEventLoop()
        {
            new EventMode(client);
        }

        /// <summary>
        /// Enum.GetNames and Enum.GetValues return entries in the same order, sorted by value, so
        /// index i pairs each name with its number. Each number is printed in upper-case hex
        /// without padding after a literal 0x; a value of 26 would print as 0x1A.
        /// </summary>
        private static void DumpErrorCodes()
        {
            string[] displayText = Enum.GetNames(typeof(ErrorNumbers));
            ErrorNumbers[] displayNum = (ErrorNumbers[])Enum.GetValues(typeof(ErrorNumbers));
            for (int i = 0; (i < displayText.Length); i++)
            {
                Console.WriteLine("0x" + ((uint)displayNum[i]).ToString("X") + " " + displayText[i]);
            }
        }

        /// <summary>
        /// Prints a three-line error block: a fixed header, the code in hexadecimal after a literal
        /// 0x, and the service's text for it.
        /// </summary>
        private static void DisplayError(Errors err)
        {
            Console.WriteLine("error");
            Console.WriteLine("code: 0x" + err.errorCode.ToString("X"));
            Console.WriteLine("text: " + err.errorText);
        }

    }
}
