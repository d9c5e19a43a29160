namespace ZalraNo.Model
{
    /// <summary>
    /// Firmware versions of a PQ100 meter, as read with "GetVersion": four-part versions shown
    /// as four hex digits per part ("0001.0002.000a.00ff").
    /// </summary>
    public class Versions_PQ100
    {
        public string AvrVersion { get; set; } = "";
        public string DspVersion { get; set; } = "";
    }
}
