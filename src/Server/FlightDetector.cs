namespace fs_tracker_neo.Server
{
    /// <summary>
    /// Decides, once a second, whether a flight opens, goes on, is held or ends.
    ///
    ///   no flight    engine running (with a position, unpaused, not slewing)  -> Start
    ///   open flight  simulator gone                                           -> End "sim_exit"
    ///                on the ground, engines off, under 1 kt                   -> End "engines_off"
    ///                paused or slewing                                        -> Idle (held)
    ///                otherwise                                                -> Send
    /// </summary>
    sealed class FlightDetector
    {
        public bool IsActive { get; private set; }

        /// <summary>What the detector is doing, for the status bar.</summary>
        public string Reason { get; private set; } = "Simülatör bekleniyor";

        /// <param name="endReason">with End: the reason sent with the flight's end.</param>
        public FlightAction Evaluate(SimSnapshot s, out string endReason)
        {
            endReason = null;
            if (!IsActive)
            {
                if (s.SimExited) return Idle("Simülatör bekleniyor");
                if (!s.HasPosition) return Idle("Konum bekleniyor");
                if (s.Paused || s.SlewActive) return Idle("Duraklatıldı");
                if (!s.AnyEngineRunning) return Idle("Motor çalışınca kayıt başlar");
                IsActive = true;
                Reason = "Uçuş kaydediliyor";
                return FlightAction.Start;
            }

            if (s.SimExited) endReason = "sim_exit";
            else if (s.OnGround && !s.AnyEngineRunning && s.GroundSpeedKt < 1) endReason = "engines_off";
            if (endReason != null)
            {
                IsActive = false;
                Reason = "Uçuş bitti";
                return FlightAction.End;
            }

            if (s.Paused || s.SlewActive) return Idle("Kayıt bekletiliyor (duraklatıldı)");
            Reason = "Uçuş kaydediliyor";
            return FlightAction.Send;
        }

        FlightAction Idle(string reason)
        {
            Reason = reason;
            return FlightAction.Idle;
        }
    }
}
