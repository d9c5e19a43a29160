namespace ZalraNo.Model
{
    /// <summary>
    /// Firmware versions of an SC meter, as read with "GetVersionsSC". Versions are "a.b.c.d".
    /// </summary>
    public class Versions_SC
    {
        public string SerialNumber { get; set; } = "";
        public string ModelName { get; set; } = "";
        public string VersionMotherBoardAVR { get; set; } = "";
        public string VersionTopAVR { get; set; } = "";
        public string VersionDSP { get; set; } = "";
        public string VersionFPGA { get; set; } = "";
    }
}
