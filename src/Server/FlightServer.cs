namespace fs_tracker_neo.Server
{
    /// <summary>
    /// What the tracker should DO about the flight server right now, as opposed
    /// to ServerLinkState which is only what the transport looks like.
    /// </summary>
    internal enum FlightAction { Idle, Start, Send, End }

    /// <summary>Link lifecycle for the server-side transport.</summary>
    internal enum ServerLinkState { Disabled, Connecting, Connected, Unauthorized, Error }

    /// <summary>
    /// Everything read from the simulator in one place.
    /// </summary>
    internal struct SimSnapshot
    {
        public bool HasPosition;
        public double Lat, Lon;
        public bool OnGround;
        public double GroundSpeedKt;
        public bool AnyEngineRunning;
        public bool SlewActive;
        public bool Paused;
        public bool SimExited;
    }
}
