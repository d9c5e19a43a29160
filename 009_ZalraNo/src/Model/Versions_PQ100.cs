namespace ZalraNo.Model
{
    /// <summary>Firmware versions of a PQ100 meter.</summary>
    public partial class Versions_PQ100
    {
        public string AvrVersion { get; set; }
        public string DspVersion { get; set; }
    }
}
