using System;

namespace GaldaRex
{
    class Menu
    {
        private string top_level;
        private string cmdStr;
        private string cmdArg;
        private Commands cmd;              
        private string input;
        private bool displayFlag;
        private bool aGetCmd;
        private MenuItem menuItems;
        
        public Menu()
        {
            top_level = "Default Menu";
            cmdStr = "Default Command String";
            cmdArg = "Default Command Arg";
            input = "Default Input";
            cmd = Commands.cli_cmd_zero;
            displayFlag = false;
            aGetCmd = false;

            menuItems = new MenuItem();

            load_top_level();
        }

        public string GetCmdStr()
        {
            return cmdStr;
        }
        
        public string GetCmdArg()
        {
            return cmdArg;
        }

        public Commands GetCmd()
        {
            return cmd;
        }

        public bool GetIsGetCmd()
        {
            return aGetCmd;
        }

        private bool load_top_level()
        {
            top_level = "\n";
            top_level += "Ixledor Command Line Interface\n";
            top_level += "\n";
            top_level += "======================\n";
            top_level += "       MAIN MENU      \n";
            top_level += "======================\n";
            top_level += "\n";
            #if true
            
           
            top_level += "<<< GET CONFIG OPTIONS >>>\n";
            top_level += "\n";
            top_level += "config get\n";
            top_level += "config get ssid\n";
            top_level += "config get pass\n";
            top_level += "config get inet\n";
            top_level += "config get wifi\n";
            top_level += "config get mode\n";
            top_level += "\n";
            top_level += "<<< SET CONFIG OPTIONS >>>\n";
            top_level += "\n";
            top_level += "config set ssid=value\n";
            top_level += "config set pass=value\n";
            top_level += "config set inet=value\n";
            top_level += "config set wifi=value\n";
            top_level += "config set mode=[AdHoc|AP], [WPA2,WEP,NONE]\n";

            top_level += "\n";
            top_level += "<<< INTERFACES >>>\n";
            top_level += "\n";
            top_level += "interface list\n";
            top_level += "interface info [InterfaceName,InterfaceGuid,InterfaceMac]\n";
                
            top_level += "\n";
            top_level += "<<< HOTSPOT >>>\n";
            top_level += "\n";
            top_level += "hotspot start\n";
            top_level += "hotspot stop\n";
            top_level += "hotspot restart\n";
            top_level += "hotspot status\n";
            top_level += "hotspot status clients\n";
            top_level += "hotspot lasterror\n";

                
            top_level += "\n";
            top_level += "<<< CLIENT >>>\n";
            top_level += "\n";
            top_level += "client list\n";
            top_level += "client list connected\n";
            top_level += "client list disconnected\n";
            top_level += "client list blocked\n";
            top_level += "client info macAddr\n";
            top_level += "client access [local|internet] macAddr\n";
            top_level += "client access [local|internet] macAddr [allow|disallow]\n";
            top_level += "client access [local|internet] default\n";
            top_level += "client access [local|internet] default [allow|disallow]\n";
            top_level += "client unblock macAddr\n";
            top_level += "client remove macAddr\n";
                
            top_level += "\n";
            top_level += "<<<UPNP (Universal Plug-N-Play)>>>\n";
            top_level += "\n";
            top_level += "upnp server\n";
            top_level += "upnp server onoff\n";
            top_level += "upnp server onoff=value\n";
            top_level += "upnp forwarding\n";
            top_level += "upnp forwarding upstream\n";
            top_level += "upnp forwarding onoff\n";
            top_level += "upnp forwarding onoff=value\n";
            
            top_level += "\n";
            top_level += "<<< NXDOMAIN >>>\n";
            top_level += "\n";
            top_level += "nxdomain onoff\n";
            top_level += "nxdomain onoff=value\n";

            top_level += "\n";
            top_level += "<<< POWER MANAGEMENT >>>\n";
            top_level += "\n";
            top_level += "power_management get \n";
            top_level += "power_management set=[OFF|RUNNING]\n";

            top_level += "\n";
            top_level += "<<< PAUSE POLICY >>>\n";
            top_level += "\n";
            top_level += "pause_policy get \n";
            top_level += "pause_policy set=[NEVER|ONNOINTERNET]\n";
            
            top_level += "\n";
            top_level += "<<< ERROR LIST >>>\n";
            top_level += "error list\n";
            top_level += "\n";
            top_level += "<<< EVENT MODE >>>\n";
            top_level += "event mode\n";

            top_level += "\n";
            #endif
            top_level += "<<<Exit Loop Mode>>>\n";
            top_level += "exit\n";
            top_level += "\n";

            return true;
        }

        public void SetDisplayMenu(bool flag)
        {
            displayFlag = flag;
        }

        public void DisplayMenu()
        {
            if (displayFlag)
            {
                Console.WriteLine(top_level);
            }
        }

        public void SetInput(string iStr)
        {
            input = iStr;
        }

        public void GetSelection()
        {
            int i;
            Int32 extra_params_chars;
            while (true) // keep prompting for response if there are errors
            {
                bool gotOne = false;
            
                if (input == "Default Input")
                {
                    // End of input ends the run as "exit" does.
                    input = Console.ReadLine() ?? "exit";
                }
                
                // let's go through our menu items, one at a time to check for something we want
                for (i = 0; i < (int)Commands.cli_cmd_last; i++)
                {
                    if (menuItems.GetNeedsArg((Commands)i))
                    {
                        extra_params_chars = menuItems.GetSubStrLen((Commands)i); // NOTE: This includes the '=' char itself" for key=value.

                        if ((input.Length >= extra_params_chars) &&
                            (input.Substring(0, extra_params_chars) == menuItems.GetItem((Commands)i).Substring(0,extra_params_chars))
                            )
                        {
                          
                            if (input.Length == extra_params_chars)
                            {
                                cmd = (Commands)i;
                                cmdStr = input;
                                cmdArg = "Default Command Arg";
                                aGetCmd = menuItems.isGetCommand((Commands)i);
                                gotOne = true;
                                break;
                            }
                            else if (input.Length > extra_params_chars)
                            {
                                if ((input.Substring(extra_params_chars, 1) == "=" ) ||
                                    (input.Substring(0,extra_params_chars) == "hotspot start")
                                    ) 
                                {
                                    cmdStr = input.Substring(0,extra_params_chars);
                                }
                                else
                                {
                                    cmdStr = input.Substring(0,extra_params_chars-1);
                                }
                                // all well and good, but there could/should have been spaces around an = equal sign ox even a space between a key and a value for a key value pair.
                                if ((input.Substring(extra_params_chars, 1) == " ") ||
                                    (input.Substring(extra_params_chars, 1) == "="))
                                {
                                    extra_params_chars++;
                                }
                                // is value quoted? - so string values can contain spaces.
                                if (extra_params_chars < input.Length && input.Substring(extra_params_chars,1) == "\"" ) {
	                                extra_params_chars++;
	                                cmdArg = input.Substring(extra_params_chars,Math.Max(0, input.Length-(extra_params_chars+1)));
                                }
                                else {
	                                cmdArg = input.Substring(extra_params_chars,input.Length-extra_params_chars);
                                }
                                cmd = (Commands)i;
                                aGetCmd = menuItems.isGetCommand((Commands)i);
                                char[] trimChars = {'\"'};
                                cmdArg = cmdArg.TrimStart(trimChars);
                                cmdArg = cmdArg.TrimEnd(trimChars);
                                if (cmdArg.Length == 0)
                                {
                                    continue;
                                }
                                gotOne = true;
                                break;
                            }
                        } // matching command substring
                    }
                    else // command has no arg.
                    {
                        if (input == menuItems.GetItem((Commands)i)) {
	                        cmdStr = input;
	                        cmd = (Commands)i;
                            aGetCmd = menuItems.isGetCommand((Commands)i);
	                        gotOne = true;
	                        break;
                        }
                    }
                } // end for 
            
                if (gotOne)
                {
                    break;
                }
                Console.WriteLine("Invalid selection : " );
                Console.WriteLine("  ("+input+")");
                Console.WriteLine("");
                Console.WriteLine("Enter a valid command");
                Console.WriteLine("");
                input = "Default Input";
                DisplayMenu();
            }// end while true  
        }
    }
}
