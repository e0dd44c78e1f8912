// Stand-in for the hotspot service (the Windows service that drives the Wi-Fi card) and its client
// library, neither of which can be had: see README.md. There is no server process and no WCF. The
// service's whole state is one XML file, named by the environment variable IXLEDOR_STATE, else
// hotspot-state.xml beside the program. Every call reads the file afresh, and every change writes it
// back whole.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixledor
{
    public enum ErrorNumbers
    {
        Success = 0,
        AdapterNotFound = 1,
        ModeNotSupported = 2
    };

    public class Errors
    {
        public int errorCode;
        public string errorText;
    }
}

namespace Ixledor.ServiceComms.IxledorNOWServiceClient
{
    public enum IxledorNOWStatus { status_Stopped, status_Started, status_Error };
    public enum IxledorAPMode { conn_mode_ap, conn_mode_adhoc };
    public enum IxledorAPEncrypt { conn_enc_open, conn_enc_wep, conn_enc_wpa2 };
    public enum IxledorNOWClientState { CLIENT_STATE_CONNECTED, CLIENT_STATE_KNOWN, CLIENT_STATE_BLOCKED };
    public enum PowerManagementState { None, Running };
    public enum IxledorPausePolicy { PausePolicyNever, PausePolicyNoInternet };
    public enum NxDomainState { Enabled, Disabled };

    public class IxledorMode
    {
        public IxledorAPMode mode;
        public IxledorAPEncrypt enc;
    }

    public class HotspotSettings
    {
        public string ssid;
        public string password;
        public string internetGuid;
        public string currentAPGuid;
        public IxledorMode currentAPMode;
        public bool running;
    }

    public class IxledorNOWInterfaceData
    {
        public string Name;
        public string Guid;
        public string Mac;
        public string Ip;
        public bool hasInternet;
        public IxledorMode[] SupportedModes;
    }

    public class ClientAccessRights
    {
        public bool Internet;
        public bool Local;
    }

    public class IxledorNOWClientData
    {
        public string MacString;
        public string vendor;
        public string hostname;
        public IxledorNOWClientState state;
        public DateTime datefirstseen;
        public DateTime dateconnected;
        public long secondsConnected;
        public int totalConnections;
        public ClientAccessRights accessRights;
    }

    public class IxledorState
    {
        public HotspotSettings data;
        public IxledorNOWInterfaceData[] adaptList;
        public IxledorNOWInterfaceData[] apList;
    }

    public class IxledorInfo
    {
        public IxledorNOWInterfaceData upstreamInterface;
    }

    public class IxledorNOWResult
    {
        public Ixledor.Errors err;
    }

    /// <summary>
    /// The service's whole state, as the XML file holds it.
    /// </summary>
    [XmlRoot("hotspot")]
    public class ServiceState : IxledorState
    {
        public IxledorNOWStatus status;
        public IxledorNOWResult lastResult;
        public PowerManagementState powerManagement;
        public IxledorPausePolicy pausePolicy;
        public NxDomainState nxDomain;
        public bool upnpServer;
        public bool upnpForwarding;
        public bool upnpForwardingServer;
        public ClientAccessRights defaultAccess;
        public List<IxledorNOWClientData> clients;
    }

    public class IxledorWCFClient
    {
        private static XmlSerializer serializer = new XmlSerializer(typeof(ServiceState));
        private string path;

        /// <summary>
        /// Throws when the state file is absent, as the real client does when the service is down.
        /// </summary>
        public IxledorWCFClient()
        {
            path = Environment.GetEnvironmentVariable("IXLEDOR_STATE");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(AppContext.BaseDirectory, "hotspot-state.xml");
            }
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("No hotspot service state at " + path);
            }
        }

        private ServiceState Load()
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return (ServiceState)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes to a temporary file, then renames it over the old one, so a reader never meets
        /// half a file.
        /// </summary>
        private void Change(Action<ServiceState> change)
        {
            ServiceState state = Load();
            change(state);
            string tmp = path + "." + Environment.ProcessId + ".tmp";
            using (FileStream stream = File.Create(tmp))
            {
                serializer.Serialize(stream, state);
            }
            File.Move(tmp, path, true);
        }

        private static bool SameGuid(string guid1, string guid2)
        {
            Guid g1;
            Guid g2;
            return Guid.TryParse(guid1, out g1) && Guid.TryParse(guid2, out g2) && g1 == g2;
        }

        /// <summary>
        /// Starts on the Wi-Fi adapter that currentAPGuid names, when it supports currentAPMode;
        /// otherwise the status is an error and the last result says why.
        /// </summary>
        private static void StartHotspot(ServiceState state)
        {
            HotspotSettings data = state.data;
            IxledorNOWInterfaceData adapter = Array.Find(state.apList, a => SameGuid(a.Guid, data.currentAPGuid));
            ErrorNumbers code = ErrorNumbers.Success;
            string text = "Hotspot started";

            if (adapter == null)
            {
                code = ErrorNumbers.AdapterNotFound;
                text = "No Wi-Fi adapter has the GUID " + data.currentAPGuid;
            }
            else if (!Array.Exists(adapter.SupportedModes, m => m.mode == data.currentAPMode.mode && m.enc == data.currentAPMode.enc))
            {
                code = ErrorNumbers.ModeNotSupported;
                text = adapter.Name + " does not support " + data.currentAPMode.mode + "," + data.currentAPMode.enc;
            }
            data.running = (code == ErrorNumbers.Success);
            state.status = data.running ? IxledorNOWStatus.status_Started : IxledorNOWStatus.status_Error;
            state.lastResult = new IxledorNOWResult { err = new Ixledor.Errors { errorCode = (int)code, errorText = text } };
        }

        public IxledorState GetState() { return Load(); }
        public IxledorNOWStatus GetStatus() { return Load().status; }
        public IxledorNOWResult GetLastResult() { return Load().lastResult; }
        public IxledorNOWClientData[] GetClients() { return Load().clients.ToArray(); }

        public IxledorInfo GetInfo()
        {
            ServiceState state = Load();
            string inet = state.data.internetGuid;
            return new IxledorInfo { upstreamInterface = Array.Find(state.adaptList, a => inet == "auto" ? a.hasInternet : SameGuid(a.Guid, inet)) };
        }

        public void Start() { Change(StartHotspot); }
        public void Reload() { Change(StartHotspot); }

        public void StartWith(HotspotSettings settings)
        {
            Change(s => { s.data = settings; StartHotspot(s); });
        }

        public void Stop()
        {
            Change(s => { s.status = IxledorNOWStatus.status_Stopped; s.data.running = false; });
        }

        public PowerManagementState GetPowerManagement() { return Load().powerManagement; }
        public void SetPowerManagement(PowerManagementState value) { Change(s => s.powerManagement = value); }

        public IxledorPausePolicy GetPausePolicy() { return Load().pausePolicy; }
        public void SetPausePolicy(IxledorPausePolicy value) { Change(s => s.pausePolicy = value); }

        public NxDomainState GetNxDomainHandling() { return Load().nxDomain; }
        public void SetNxDomainHandling(NxDomainState value) { Change(s => s.nxDomain = value); }

        public bool GetUPnPServer() { return Load().upnpServer; }
        public void SetUseUPnPServer(bool value) { Change(s => s.upnpServer = value); }

        public bool IsUPnPServerRunning()
        {
            ServiceState state = Load();
            return state.upnpServer && state.status == IxledorNOWStatus.status_Started;
        }

        public bool GetUPnPForwarding() { return Load().upnpForwarding; }
        public void SetUPnPForwarding(bool value) { Change(s => s.upnpForwarding = value); }
        public bool HaveUPnPForwardingServer() { return Load().upnpForwardingServer; }

        public ClientAccessRights GetDefaultClientAccessRights() { return Load().defaultAccess; }
        public void SetDefaultClientAccessRights(ClientAccessRights value) { Change(s => s.defaultAccess = value); }

        public void SetClientAccessLocal(IxledorNOWClientData client, bool value)
        {
            Change(s => s.clients.FindAll(c => c.MacString == client.MacString).ForEach(c => c.accessRights.Local = value));
        }

        public void SetClientAccessInternet(IxledorNOWClientData client, bool value)
        {
            Change(s => s.clients.FindAll(c => c.MacString == client.MacString).ForEach(c => c.accessRights.Internet = value));
        }

        public void RemoveClientData(IxledorNOWClientData client)
        {
            Change(s => s.clients.RemoveAll(c => c.MacString == client.MacString));
        }
    }
}
