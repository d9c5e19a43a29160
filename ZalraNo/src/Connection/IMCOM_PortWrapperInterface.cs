namespace ZalraNo.Connection
{
    using ZalraNo.Model;

    /// <summary>
    /// A link to a meter (serial line, USB serial, modem or TCP socket) that carries the frames
    /// of the meter protocol (see Frame).
    /// </summary>
    public interface IMCOM_PortWrapperInterface
    {
        /// <summary>
        /// Opens the link the meter's settings describe. Failure is returned, not thrown.
        /// </summary>
        COMEventArgs Connect(MeterInfoModel meter);

        /// <summary>
        /// Makes a Connect running on another thread give up.
        /// </summary>
        void AbortConnection(bool abort);

        COMEventArgs Close(MeterInfoModel meter);

        /// <summary>
        /// PQ100 meters answer commands only between a login and a logout.
        /// </summary>
        COMEventArgs PQ100Login(MeterInfoModel meter);

        COMEventArgs PQ100Logout(MeterInfoModel meter);

        bool IsOpen { get; }

        /// <summary>
        /// Sends bytes as they are.
        /// </summary>
        void Write(byte[] data);

        /// <summary>
        /// Reads exactly count bytes, waiting at most timeoutMs for each part. Throws
        /// TimeoutException, or an IOException marked as "no carrier" when the line drops.
        /// </summary>
        byte[] Read(int count, int timeoutMs);

        /// <summary>
        /// Drops bytes that arrived unasked (e.g. the rest of an aborted reply).
        /// </summary>
        void DiscardInput();
    }
}
