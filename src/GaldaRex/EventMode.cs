/*
 * Watches a hotspot service for changes by polling it and printing each setting that differs from
 * the previous poll. The constructor takes a first snapshot through the client, starts a repeating
 * timer and then never returns. On each tick, under a lock, the code reads a fresh snapshot into
 * the cur* fields. It compares them with the prev* fields and prints an "old (...) new (...)" line
 * for each difference. It then copies cur* into prev*, so the next tick compares against this one.
 */
using System;
using System.Timers;
using Ixledor.ServiceComms.IxledorNOWServiceClient;

namespace GaldaRex
{
    class EventMode
    {
        /// <summary>
        /// Seconds between polls; StartPollTimer multiplies by 1000 because Timer takes
        /// milliseconds, which gives 15000 ms.
        /// </summary>
        private const int pollInterval = 15;
        private static int pollCount;
        private IxledorWCFClient aClient; 
        private IxledorState curClientState;
        /// <summary>
        /// Each setting is held as a prev/cur pair: prev* comes from GetInitialSnapShot or the last
        /// swap, and cur* comes from the latest GetCurrentSnapShot.
        /// </summary>
        private IxledorState prevClientState;
        private HotspotSettings curClientData;
        private HotspotSettings prevClientData;
        private IxledorNOWStatus curStatus;
        private IxledorNOWStatus prevStatus;
        private PowerManagementState curPwrMgmt;
        private PowerManagementState prevPwrMgmt;
        private IxledorPausePolicy curPause;
        private IxledorPausePolicy prevPause;
        private IxledorNOWClientData[] curClientList;
        private IxledorNOWClientData[] prevClientList;
        private bool prevUpnpFlag;
        private bool curUpnpFlag;
        private NxDomainState curNxDomain;
        private NxDomainState prevNxDomain;
        private readonly object pollLock = new object();

        public EventMode(IxledorWCFClient client)
        {
            aClient = client;
            // These starting values are replaced by GetInitialSnapShot before any comparison reads
            // them.
            prevUpnpFlag = false;
            curUpnpFlag = false;
            curNxDomain = NxDomainState.Enabled;
            prevNxDomain = NxDomainState.Enabled;
            
            GetInitialSnapShot();
            // The timer starts only after the prev* fields are filled, so the first tick has a
            // baseline to compare with.
            StartPollTimer();
            // An empty busy loop: the constructor never returns, so the caller's thread stays here
            // while the timer's Elapsed handler does all the work on other threads.
            while (true)
            {
            }
        }
        
        private void GetInitialSnapShot()
        {
            prevClientState = aClient.GetState();
            prevClientData = prevClientState.data;
            prevStatus = aClient.GetStatus();
            prevNxDomain = aClient.GetNxDomainHandling();
            prevUpnpFlag = aClient.IsUPnPServerRunning();
            prevPwrMgmt = aClient.GetPowerManagement();
            prevPause = aClient.GetPausePolicy();
            prevClientList = aClient.GetClients();
        }

        /// <summary>
        /// Fills the same fields, from the same client calls, as GetInitialSnapShot does for prev*.
        /// The two must be kept in step when a setting is added.
        /// </summary>
        private void GetCurrentSnapShot()
        {
            curClientState = aClient.GetState();
            curClientData = curClientState.data;
            curStatus = aClient.GetStatus();
            curNxDomain = aClient.GetNxDomainHandling();
            curUpnpFlag = aClient.IsUPnPServerRunning();
            curPwrMgmt = aClient.GetPowerManagement();
            curPause = aClient.GetPausePolicy();
            curClientList = aClient.GetClients();
        }

        /// <summary>
        /// Makes this poll's values the baseline for the next one. Right after it, prev* and cur*
        /// hold the same values, which is why it runs after the comparison.
        /// </summary>
        private void SwapSnapShots()
        {
            prevClientState = curClientState;
            prevClientData = curClientData;
            prevStatus = curStatus;
            prevNxDomain = curNxDomain;
            prevUpnpFlag = curUpnpFlag;
            prevPwrMgmt = curPwrMgmt;
            prevPause = curPause;
            prevClientList = curClientList;
        }
        /// <summary>
        /// Status is compared here directly. The other settings each have their own Compare method,
        /// and each prints only when its pair differs.
        /// </summary>
        private void CompareSnapShots()
        {
            if (curStatus != prevStatus)
            {
                Console.WriteLine("status: old (" + prevStatus + ") new ("+ curStatus + ")");
            }
            CompareDataStorage();
            CompareClients();
            CompareNxDomain();
            CompareUpnp();
            ComparePowerManagement();
            ComparePausePolicy();
        }

        /// <summary>
        /// Compares four parts of the hotspot settings. Mode and encryption share one printed line,
        /// which appears when either of them changes.
        /// </summary>
        private void CompareDataStorage()
        {
            if ((curClientData.currentAPMode.mode != prevClientData.currentAPMode.mode)
                ||
                (curClientData.currentAPMode.enc != prevClientData.currentAPMode.enc)
                )
            {
                Console.WriteLine("mode: old (" +
                    prevClientData.currentAPMode.mode + "," + prevClientData.currentAPMode.enc + ") new (" +
                    curClientData.currentAPMode.mode + "," + curClientData.currentAPMode.enc + ")");
            }
            if (curClientData.password != prevClientData.password)
            {
                Console.WriteLine("pass: old (" + prevClientData.password + ") new (" + curClientData.password + ")");
            }
            if (curClientData.running != prevClientData.running)
            {
                Console.WriteLine("running: old (" + prevClientData.running 
                    + ") new (" + curClientData.running+ ")");
            }
            if (curClientData.ssid != prevClientData.ssid)
            {
                Console.WriteLine("ssid: old (" + prevClientData.ssid + ") new (" + curClientData.ssid + ")");
            }
        }
        /// <summary>
        /// Matches clients across the two lists by MacString. A client found in only one list, such
        /// as a new or dropped one, prints nothing; only changes to clients present in both lists
        /// are reported.
        /// </summary>
        private void CompareClients()
        {

            foreach (IxledorNOWClientData curClient in curClientList)
            {
                foreach (IxledorNOWClientData prevClient in prevClientList)
	            {
                    // The first previous entry with the same MAC is used; the break below skips
                    // any later duplicate.
                    if (curClient.MacString == prevClient.MacString)
                    {
                        if (curClient.accessRights.Internet != prevClient.accessRights.Internet)
                        {
                            Console.WriteLine("client access internet " + curClient.MacString
                                + ": old (" + prevClient.accessRights.Internet + ") new (" 
                                + curClient.accessRights.Internet + ")");
                        
                        }
                        if (curClient.accessRights.Local != prevClient.accessRights.Local)
                        {
                            Console.WriteLine("client access local " + curClient.MacString
                                + ": old (" + prevClient.accessRights.Local + ") new ("
                                + curClient.accessRights.Local + ")");
                        }
                        if (curClient.state != prevClient.state)
                        {
                            Console.WriteLine("status client " + curClient.MacString
                                + ": old (" + prevClient.state + ") new ("
                                + curClient.state + ")");
                        }
                        // client found in both lists, no point in continuing the inner look
                        break;
                    }
	            }
            }
            
        }

        private void CompareNxDomain()
        {
            if (curNxDomain != prevNxDomain)
            {
                Console.WriteLine("nxdomain: old (" + prevNxDomain + ") new (" + curNxDomain + ")");
            }
        }
        private void CompareUpnp()
        {
            if (curUpnpFlag != prevUpnpFlag)
            {
                Console.WriteLine("upnp server onoff: old (" + prevUpnpFlag + ") new (" + curUpnpFlag + ")");
            }
        }

        private void ComparePowerManagement()
        {
            if (curPwrMgmt != prevPwrMgmt)
            {
                Console.WriteLine("power_management: old (" + prevPwrMgmt + ") new (" + curPwrMgmt + ")");
            }
        }

        private void ComparePausePolicy()
        { 
            if (curPause != prevPause)
            {
                Console.WriteLine("pause_policy: old (" + prevPause + ") new (" + curPause + ")");
            }
        }

        private void StartPollTimer()
        {
            System.Timers.Timer aTimer = new System.Timers.Timer(pollInterval * 1000);
            // With AutoReset true the timer fires every interval rather than once.
            aTimer.AutoReset = true;
            aTimer.Elapsed += new ElapsedEventHandler(PollElapsed);
            aTimer.Enabled = true;
        }

        /// <summary>
        /// Runs on a timer thread, not the constructor's thread. The order is fetch, compare, then
        /// swap. Swapping before comparing would make both snapshots equal and print nothing.
        /// A poll that outlasts the interval holds the lock, so the next tick waits for it.
        /// </summary>
        private void PollElapsed(object sender, ElapsedEventArgs e)
        {
            lock (pollLock)
            {
                Console.WriteLine("Waiting");
                pollCount++;
                GetCurrentSnapShot();
                CompareSnapShots();
                SwapSnapShots();
            }
        }
    }
}
