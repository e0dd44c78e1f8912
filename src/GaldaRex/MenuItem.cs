/*
 * Builds the table of commands that the interactive prompt recognises. The constructor sizes five
 * parallel arrays from Commands.cli_cmd_last and fills them in LoadMenuItems. For each Commands
 * value the arrays hold its text, an optional description, whether it takes an argument, how many
 * leading characters identify it, and whether it counts as a get command. Menu.GetSelection scans
 * them in Commands order: a command without an argument must match the input exactly, while one
 * with an argument matches on its first subStrLen characters and takes what follows as the
 * argument.
 */
using System;

namespace GaldaRex
{
    /// <summary>
    /// Parallel arrays indexed by the Commands value and sized by cli_cmd_last. An entry that is
    /// never assigned stays null, false or 0, so every command needs a block in LoadMenuItems.
    /// </summary>
    public class MenuItem
    {// sync with Commands, CommandArgs, and DataType
        /// <summary>
        /// The command text; for an entry without an argument it must equal the whole input line.
        /// </summary>
        string[] items;
        string[] description; // optional descriptions, NULL signifies go back to using the items[i] string
        bool[] needsArg; // true answers require user to enter data
        int[] subStrLen; // for checking to see if the user has entered an option of type key=val : subStrLen = strlen("key=")
        /// <summary>
        /// Copied into Menu's aGetCmd when the command is selected. It is set apart from needsArg,
        /// so interface_info takes an argument and is still marked true.
        /// </summary>
        bool[] getCommand;

        public MenuItem()
        {

            // cli_cmd_last must be the last Commands value, because every array length comes from
            // it.
            int count = (int)Commands.cli_cmd_last;
            items = new string[count];
            description = new string[count];
            needsArg = new bool[count];
            subStrLen = new int[count];
            getCommand = new bool[count];

            // Runs after all five arrays exist, since it writes into each of them.
            LoadMenuItems();
        }

        public string GetItem(Commands idx)
        {
            return items[(int)idx];
        }

        /// <summary>
        /// Returns the internal array itself, so a caller that writes into it changes what GetItem
        /// returns.
        /// </summary>
        public string[] GetItems()
        {
            return items;
        }

        public bool GetNeedsArg(Commands idx)
        {
            return needsArg[(int)idx];
        }

        public int GetSubStrLen(Commands idx)
        {
            return subStrLen[(int)idx];
        }
        
        public bool isGetCommand(Commands idx)
        {
            return getCommand[(int)idx];
        }

        /// <summary>
        /// Can return null, because several entries below never set a description, for example
        /// hotspot_status_clients and client_list.
        /// </summary>
        public string GetDescription(Commands idx)
        {
            return description[(int)idx];
        }

        /// <summary>
        /// Assigns each command's five entries in turn. For key=value commands, subStrLen is
        /// IndexOf('=') + 1, so the prefix includes the '='. For space-separated arguments, it is
        /// the literal prefix length without the trailing space.
        /// </summary>
        private void LoadMenuItems()
        {
            int idx = (int)Commands.cfg_get;
            items[idx] = "config get";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            description[idx] = "Returns the hotspot settings: ssid, pass, inet, wifi, and mode.";


            idx = (int)Commands.cfg_get_ssid;
            items[idx] = "config get ssid";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            description[idx] = "Gets the SSID (name of Wi-Fi hotspot)";

            idx = (int)Commands.cfg_get_pass;
            items[idx] = "config get pass";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            description[idx] = "Gets the password for the Wi-Fi hotspot";

            idx = (int)Commands.cfg_get_inet;
            items[idx] = "config get inet";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            description[idx] = "Gets which network interface is being used as the backhaul.  'none' and 'auto' are special values.";

            idx = (int)Commands.cfg_get_wifi;
            items[idx] = "config get wifi";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            description[idx] = "Gets which Wi-Fi card is being used.";

            idx = (int)Commands.cfg_get_mode;
            items[idx] = "config get mode";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            description[idx] = "Gets the security mode, which consists of [AdHoc|AP], [WPA2,WEP,NONE]";


            idx = (int)Commands.powermanagement_get;
            items[idx] = "power_management get";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            description[idx] = "RUNNING (default) means hotspot requests Windows not sleep while running, or  NONE does not change power settings.";

            idx = (int)Commands.powermanagement_set;
            items[idx] = "power_management set=value";
            needsArg[idx] = true;
            // '=' is at index 20 in "power_management set=value", so subStrLen is 21. Menu then
            // takes "RUNNING" from index 21 of "power_management set=RUNNING" as the argument.
            subStrLen[idx] = items[idx].IndexOf('=') + 1;
            getCommand[idx] = false;
            description[idx] = "Change power management: RUNNING means hotspot requests Windows not sleep while running, or  NONE does not change power settings.";

            idx = (int)Commands.interface_list;
            items[idx] = "interface list";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            description[idx] = "Lists all of the network interfaces that are available.  Useful for selecting \"config inet\".";



            idx = (int)Commands.interface_info;
            // The prefix is "interface info name=" (20 characters), so only the name= form
            // matches; "interface info Ethernet" does not.
            items[idx] = "interface info name=[InterfaceName|InterfaceGuid|InterfaceMac]";
            needsArg[idx] = true;
            subStrLen[idx] = items[idx].IndexOf('=') + 1;
            getCommand[idx] = true;
            description[idx] = "Lists details of one interface.";



            idx = (int)Commands.hotspot_start;
            items[idx] = "hotspot start";
            // Marked as taking an argument, but subStrLen is the whole text (13). "hotspot start"
            // alone therefore matches with the default argument, while "hotspot start X" passes X,
            // because Menu skips the space at index 13.
            needsArg[idx] = true;
            subStrLen[idx] = items[idx].Length;
            getCommand[idx] = false;
            description[idx] = "Start hotspot.";


            idx = (int)Commands.hotspot_stop;
            items[idx] = "hotspot stop";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            description[idx] = "Stop hotspot.";

            idx = (int)Commands.hotspot_restart;
            items[idx] = "hotspot restart";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = false;
            description[idx] = "Restart hotspot.";

            idx = (int)Commands.hotspot_status;
            items[idx] = "hotspot status";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            description[idx] = "Get status.  One of Disabled, Enabled, Stopping, Starting, Restarting, or Paused";



            idx = (int)Commands.hotspot_status_clients;
            items[idx] = "hotspot status clients";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;



            idx = (int)Commands.hotspot_lasterror;
            items[idx] = "hotspot lasterror";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;



            idx = (int)Commands.client_list;
            items[idx] = "client list";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;


            idx = (int)Commands.client_list_connected;
            items[idx] = "client list connected";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;


            idx = (int)Commands.client_list_disconnected;
            items[idx] = "client list disconnected";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;

            idx = (int)Commands.client_list_blocked;
            items[idx] = "client list blocked";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;

            idx = (int)Commands.client_info;
            items[idx] = "client info macAddr";
            needsArg[idx] = true;
            // 11 is the length of "client info". For "client info AA-BB", Menu finds a space at
            // index 11, skips it and takes "AA-BB" from index 12 as the argument.
            subStrLen[idx] = 11;
            getCommand[idx] = true;

            idx = (int)Commands.client_access_internet;
            items[idx] = "client access internet macAddr value";
            needsArg[idx] = true;
            // 22 is the length of "client access internet", so the MAC and the allow/disallow
            // value arrive together in one argument string, such as "AA-BB allow".
            subStrLen[idx] = 22;
            getCommand[idx] = false;
            description[idx] = "Block or unblock client by MAC from accessing Internet.  value is allow or disallow.";

            idx = (int)Commands.client_access_local;
            items[idx] = "client access local macAddr value";
            needsArg[idx] = true;
            // 19 is the length of "client access local"; as with the internet entry, the MAC and
            // the value stay in one argument.
            subStrLen[idx] = 19;
            getCommand[idx] = false;


            idx = (int)Commands.client_remove;
            items[idx] = "client remove macAddr";
            needsArg[idx] = true;
            // 13 is the length of "client remove".
            subStrLen[idx] = 13;
            getCommand[idx] = false;
            description[idx] = "Remove a client from the history list.  Does not kick machine off network.";

            idx = (int)Commands.upnp_server;
            items[idx] = "upnp server";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            
            idx = (int)Commands.upnp_server_onoff;
            items[idx] = "upnp server onoff";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            
            idx = (int)Commands.upnp_server_set_onoff;
            items[idx] = "upnp server onoff=value";
            needsArg[idx] = true;
            // The prefix "upnp server onoff=" is 18 characters. Plain "upnp server onoff" (17
            // characters) is too short to match it and matches the exact entry above instead.
            subStrLen[idx] = items[idx].IndexOf('=') + 1;
            getCommand[idx] = false;
            
            idx = (int)Commands.upnp_forwarding;
            items[idx] = "upnp forwarding";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;

            idx = (int)Commands.upnp_forwarding_upstream;
            items[idx] = "upnp forwarding upstream";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;

            idx = (int)Commands.upnp_forwarding_onoff;
            items[idx] = "upnp forwarding onoff";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            
            idx = (int)Commands.upnp_forwarding_set_onoff;
            items[idx] = "upnp forwarding onoff=value";
            needsArg[idx] = true;
            // The prefix "upnp forwarding onoff=" is 22 characters; the bare form is matched by
            // upnp_forwarding_onoff.
            subStrLen[idx] = items[idx].IndexOf('=') + 1;
            getCommand[idx] = false;
           
            idx = (int)Commands.nxdomain_onoff;
            items[idx] = "nxdomain onoff";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            
            idx = (int)Commands.pause_policy_get;
            items[idx] = "pause_policy get";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;

            idx = (int)Commands.pause_policy_set;
            items[idx] = "pause_policy set=value";
            needsArg[idx] = true;
            // The prefix "pause_policy set=" is 17 characters. For "pause_policy set=NEVER", index
            // 17 holds 'N', so Menu takes "NEVER" as the argument.
            subStrLen[idx] = items[idx].IndexOf('=') + 1;
            getCommand[idx] = false;

            idx = (int)Commands.exit_loop_mode;
            // Menu.GetSelection substitutes "exit" when Console.ReadLine returns null, so end of
            // input selects this entry.
            items[idx] = "exit";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
            
           idx = (int)Commands.nxdomain_set_onoff;
            items[idx] = "nxdomain onoff=value";
            needsArg[idx] = true;
            // The prefix "nxdomain onoff=" is 15 characters. "nxdomain onoff" alone has 14, so it
            // falls to nxdomain_onoff's exact match.
            subStrLen[idx] = items[idx].IndexOf('=') + 1;
            getCommand[idx] = false;

           idx = (int)Commands.all_errors;
            items[idx] = "error list";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = false;


            // Like the other no-argument entries, it is selected only when the input is exactly
            // "event mode".
            idx = (int)Commands.event_mode; // event mode info 
            items[idx] = "event mode";
            needsArg[idx] = false;
            subStrLen[idx] = 0;
            getCommand[idx] = true;
             }
        

    }
}
