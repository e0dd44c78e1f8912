namespace GaldaRex
{
    /// <summary>
    /// Values are implicit and sequential from 0, so inserting a member renumbers every later one.
    /// </summary>
    public enum Commands
    {
        /// <summary>
        /// Placeholder holding 0, before the first real command.
        /// </summary>
        cli_cmd_zero,
        // read config-file:
        cfg_get,
        cfg_get_ssid,
        cfg_get_pass,
        cfg_get_inet,
        cfg_get_wifi,
        cfg_get_mode,
        // query power-management state:
        powermanagement_get,
        // change power-management state:
        powermanagement_set,
        //list networks:
        interface_list,
        //get network info:
        interface_info,
        // control ixledor:
        hotspot_start,
        hotspot_stop,
        hotspot_restart,
        hotspot_status,
        hotspot_status_clients,
        hotspot_lasterror,
        // list/remove clients:
        client_list,
        client_list_connected,
        client_list_disconnected,
        client_list_blocked,
        client_info,
        client_access_local,
        client_access_internet,
        client_remove,
        // control upnp status:
        upnp_server,
        upnp_server_onoff,
        upnp_server_set_onoff,
        // control upnp port-forwarding:
        upnp_forwarding,
        upnp_forwarding_upstream,
        upnp_forwarding_onoff,
        upnp_forwarding_set_onoff,
        // control nxdomain:
        nxdomain_onoff,
        nxdomain_set_onoff,
        // cli control:
        exit_loop_mode,
        // pause-policy:
        pause_policy_get,
        pause_policy_set,
        // event-mode:
        event_mode,
        // get all errors and their error codes:
        all_errors,
        /// <summary>
        /// Placeholder after the last real command, so its value equals the count including
        /// cli_cmd_zero.
        /// </summary>
        cli_cmd_last
    };

    public enum OperationModes
    {
        /// <summary>
        /// Placeholder holding 0; the numbered comments below hold only while members keep this
        /// order.
        /// </summary>
        cli_mode_zero,
        cli_mode_show_usage, // 1
        cli_mode_single_input, // 2
        cli_mode_interactive_once, // 3
        cli_mode_interactive_loop, // 4
        cli_mode_events, // 5
        /// <summary>
        /// Placeholder after the last mode, with value 6.
        /// </summary>
        cli_mode_last
    };
}
