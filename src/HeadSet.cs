/*
 * Base class for headset drivers. It tracks a call state and a mute state, checks each public
 * command against that state, and then hands off to an abstract Act hook that a subclass
 * implements. Commands other than Initialize and Complete run one at a time under a shared lock.
 * They are also spaced by waiting on a 50 ms delay that is started after the previous command's
 * hook. Initialize only requests setup: the state moves from None to Ready when the subclass
 * reports Initialized through OnHeadSetEventOccurred, and it returns to None on Completed. While
 * the state is None, every other command returns -1.
 */
namespace HeadSets
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Threading.Tasks;

    public abstract class HeadSet : IHeadSet
    {
        /// <summary>
        /// Assembly name, used as the module name on every trace line this class writes.
        /// </summary>
        internal static readonly string Tag = Assembly.GetExecutingAssembly().GetName().Name;

        /// <summary>
        /// Held by each command from its interval wait to its StartInterval, so two commands never
        /// overlap. OnHeadSetEventOccurred does not take this lock.
        /// </summary>
        private readonly object waitLock = new object();

        /// <summary>
        /// Delay started after the last command whose hook ran. It is null until then, so the first
        /// such command does not wait.
        /// </summary>
        private Task waitTask;

        /// <summary>
        /// Milliseconds between the end of one command's hook and the earliest moment the next
        /// command may proceed.
        /// </summary>
        private const int CommandInterval = 50;

        public int HeadSetIndex { get; set; }

        public HeadSetPhoneStatus HeadSetPhoneStatus { get; protected set; }

        /// <summary>
        /// Set explicitly because Mute is the enum's zero value, so a new instance would otherwise
        /// report muted.
        /// </summary>
        public HeadSetMuteStatus HeadSetMuteStatus { get; protected set; } = HeadSetMuteStatus.Unmute;

        public abstract IEnumerable<string> HeadSetVids { get; }

        public event EventHandler<HeadSetEventArgs> HeadSetEventOccurred;

        /// <summary>
        /// Takes no lock and waits for no interval. It is allowed only from None and leaves the
        /// state at None, because Ready is set later, when the subclass raises Initialized. It
        /// returns -1 if already initialized, otherwise the hook's result.
        /// </summary>
        public int Initialize()
        {
            Logging.WriteTrace(Tag, "Initialize");

            if (this.HeadSetPhoneStatus != HeadSetPhoneStatus.None)
            {
                Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                return -1;
            }

            return this.ActInitialize();
        }

        /// <summary>
        /// Rejected only while None. The move back to None happens when the subclass raises
        /// Completed, not here.
        /// </summary>
        public int Complete()
        {
            Logging.WriteTrace(Tag, "Complete");

            if (this.HeadSetPhoneStatus == HeadSetPhoneStatus.None)
            {
                Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                return -1;
            }

            return this.ActComplete();
        }

        protected abstract int ActInitialize();

        protected abstract int ActComplete();

        /// <summary>
        /// Unlike the other commands, it takes both states from the caller and stores them as
        /// given, without checking the transition, before the hook runs.
        /// </summary>
        public int DeviceChanged(string vid, string pid, HeadSetPhoneStatus phoneStatus, HeadSetMuteStatus muteStatus)
        {
            lock (this.waitLock)
            {
                Logging.WriteTrace(Tag, "DeviceChanged: VID = " + vid + ", PID = " + pid);

                // Blocks until the previous command's delay has finished. For example, a call 20
                // ms after that delay started waits about 30 ms. The wait happens inside the lock,
                // so queued callers are held behind it.
                this.WaitInterval();

                if (this.HeadSetPhoneStatus == HeadSetPhoneStatus.None)
                {
                    Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                    return -1;
                }

                this.HeadSetPhoneStatus = phoneStatus;
                this.HeadSetMuteStatus = muteStatus;

                int result = this.ActDeviceChanged(vid, pid);

                // The early -1 return above skips this, so a rejected command does not delay the
                // next one.
                this.StartInterval();

                return result;
            }
        }

        protected abstract int ActDeviceChanged(string vid, string pid);

        public int OutgoingCall()
        {
            lock (this.waitLock)
            {
                Logging.WriteTrace(Tag, "OutgoingCall" + this.GetStatusString());

                this.WaitInterval();

                if (this.HeadSetPhoneStatus == HeadSetPhoneStatus.None)
                {
                    Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                    return -1;
                }

                // Set before the hook runs, so the subclass already sees OutCalling while it
                // works.
                this.HeadSetPhoneStatus = HeadSetPhoneStatus.OutCalling;
                int result = this.ActOutgoingCall();

                this.StartInterval();

                return result;
            }
        }

        protected abstract int ActOutgoingCall();

        public int IncomingCall()
        {
            lock (this.waitLock)
            {
                Logging.WriteTrace(Tag, "IncomingCall" + this.GetStatusString());

                this.WaitInterval();

                if (this.HeadSetPhoneStatus == HeadSetPhoneStatus.None)
                {
                    Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                    return -1;
                }

                // A repeated incoming-call notice counts as success: it returns 0 without calling
                // the hook or starting a new interval.
                if (this.HeadSetPhoneStatus == HeadSetPhoneStatus.InCalling)
                {
                    Logging.WriteTrace(Tag, "Douplicate PhoneStatus");
                    return 0;
                }

                this.HeadSetPhoneStatus = HeadSetPhoneStatus.InCalling;

                int result = this.ActIncomingCall();

                this.StartInterval();

                return result;
            }
        }

        protected abstract int ActIncomingCall();

        public int AcceptOutgoingCall()
        {
            lock (this.waitLock)
            {
                Logging.WriteTrace(Tag, "AcceptOutgoingCall" + this.GetStatusString());

                this.WaitInterval();

                if (this.HeadSetPhoneStatus == HeadSetPhoneStatus.None)
                {
                    Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                    return -1;
                }

                // Moves to Run from any initialized state, as AcceptIncomingCall does.
                this.HeadSetPhoneStatus = HeadSetPhoneStatus.Run;
                int result = this.ActAcceptOutgoingCall();

                this.StartInterval();

                return result;
            }
        }

        protected abstract int ActAcceptOutgoingCall();

        public int AcceptIncomingCall()
        {
            lock (this.waitLock)
            {
                Logging.WriteTrace(Tag, "AcceptIncomingCall" + this.GetStatusString());

                this.WaitInterval();

                if (this.HeadSetPhoneStatus == HeadSetPhoneStatus.None)
                {
                    Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                    return -1;
                }

                this.HeadSetPhoneStatus = HeadSetPhoneStatus.Run;
                int result = this.ActAcceptIncomingCall();

                this.StartInterval();

                return result;
            }
        }

        protected abstract int ActAcceptIncomingCall();

        public int EndCall()
        {
            lock (this.waitLock)
            {
                Logging.WriteTrace(Tag, "EndCall" + this.GetStatusString());

                this.WaitInterval();

                if (this.HeadSetPhoneStatus == HeadSetPhoneStatus.None)
                {
                    Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                    return -1;
                }

                // Moves to Ready from any initialized state; the mute state is left as it is.
                this.HeadSetPhoneStatus = HeadSetPhoneStatus.Ready;
                int result = this.ActEndCall();

                this.StartInterval();

                return result;
            }
        }

        protected abstract int ActEndCall();

        public int MuteOn()
        {
            lock (this.waitLock)
            {
                Logging.WriteTrace(Tag, "MuteOn" + this.GetStatusString());

                this.WaitInterval();

                if (this.HeadSetPhoneStatus == HeadSetPhoneStatus.None)
                {
                    Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                    return -1;
                }

                // Muting while already muted returns -1 instead of succeeding, unlike the repeated
                // incoming-call case.
                if (this.HeadSetMuteStatus != HeadSetMuteStatus.Unmute)
                {
                    Logging.WriteTrace(Tag, "Invalid MuteStatus");
                    return -1;
                }

                this.HeadSetMuteStatus = HeadSetMuteStatus.Mute;
                int result = this.ActMuteOn();

                this.StartInterval();

                return result;
            }
        }

        protected abstract int ActMuteOn();

        public int MuteOff()
        {
            lock (this.waitLock)
            {
                Logging.WriteTrace(Tag, "MuteOff" + this.GetStatusString());

                this.WaitInterval();

                if (this.HeadSetPhoneStatus == HeadSetPhoneStatus.None)
                {
                    Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                    return -1;
                }

                if (this.HeadSetMuteStatus != HeadSetMuteStatus.Mute)
                {
                    Logging.WriteTrace(Tag, "Invalid MuteStatus");
                    return -1;
                }

                this.HeadSetMuteStatus = HeadSetMuteStatus.Unmute;
                int result = this.ActMuteOff();

                this.StartInterval();

                return result;
            }
        }

        protected abstract int ActMuteOff();

        /// <summary>
        /// Formats both states for traces, for example "(Ready, Unmute)".
        /// </summary>
        private string GetStatusString() =>
            string.Format(
                CultureInfo.InvariantCulture,
                "({0}, {1})",
                this.HeadSetPhoneStatus.ToString(),
                this.HeadSetMuteStatus.ToString());

        private void StartInterval()
        {
            // Task.Delay starts timing immediately, so the gap is measured from the end of this
            // command's hook, not from when the next caller arrives.
            this.waitTask = Task.Delay(CommandInterval);
        }

        private void WaitInterval()
        {
            if (this.waitTask != null)
            {
                // Waiting on a delay that has already finished returns at once.
                this.waitTask.Wait();
            }
        }

        /// <summary>
        /// Called by subclasses with a raw event code. It takes no lock and no interval wait, so it
        /// can run while a command is in progress. Only the five codes handled below reach
        /// subscribers; any other code is traced and dropped.
        /// </summary>
        protected void OnHeadSetEventOccurred(int type)
        {
            string typeStr;

            // Gets the member name for the trace. For a number with no named member, the parsed
            // value prints as that number anyway.
            if (Enum.TryParse(type.ToString(CultureInfo.InvariantCulture), out HeadSetEventType evtType))
            {
                typeStr = evtType.ToString();
            }
            else
            {
                typeStr = type.ToString(CultureInfo.InvariantCulture);
            }

            Logging.WriteTrace(
                Tag,
                "OnHeadSetEventOccurred: HeadSetType = " + this.GetType().Name
                + ", EventType = " + typeStr
                + ", status = " + this.GetStatusString());

            switch (type)
            {
                // Accepted only from None, so a second Initialized is traced and dropped without
                // raising the event.
                case (int)HeadSetEventType.Initialized:
                    if (this.HeadSetPhoneStatus != HeadSetPhoneStatus.None)
                    {
                        Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                        return;
                    }

                    this.HeadSetPhoneStatus = HeadSetPhoneStatus.Ready;

                    this.HeadSetEventOccurred?.Invoke(this, new HeadSetEventArgs(type));
                    return;

                // Resets to None from any state, after which every command except Initialize
                // returns -1.
                case (int)HeadSetEventType.Completed:
                    this.HeadSetPhoneStatus = HeadSetPhoneStatus.None;

                    this.HeadSetEventOccurred?.Invoke(this, new HeadSetEventArgs(type));
                    return;

                // Key presses are forwarded only while initialized. The state is not changed here;
                // the handler decides what the key means.
                case (int)HeadSetEventType.EvtHandsetKey:
                    if (this.HeadSetPhoneStatus == HeadSetPhoneStatus.None)
                    {
                        Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                        return;
                    }

                    this.HeadSetEventOccurred?.Invoke(this, new HeadSetEventArgs(type));
                    return;

                case (int)HeadSetEventType.EvtMuteKey:
                    if (this.HeadSetPhoneStatus == HeadSetPhoneStatus.None)
                    {
                        Logging.WriteTrace(Tag, "Invalid PhoneStatus");
                        return;
                    }

                    this.HeadSetEventOccurred?.Invoke(this, new HeadSetEventArgs(type));
                    return;

                // Errors are forwarded in every state, including None.
                case (int)HeadSetEventType.EvtError:
                    this.HeadSetEventOccurred?.Invoke(this, new HeadSetEventArgs(type));
                    return;
            }
        }
    }
}
