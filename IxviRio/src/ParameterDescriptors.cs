namespace IxviRio
{
    using System;

    using System.ComponentModel;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraEditors;
    using ZalraNo.Model.Event;

    /// <summary>
    /// The possible configuration parameter rendering types
    /// </summary>
    enum ConfigTypes
    {
        Percent, Periods, NoUnit, NoUnit4Sig, Volts, Seconds, YesNo, Hz, Chunks,
        MilliSeconds, Baud, String, TriggerEvents, DateTime, OnOff, Amps, FailPass
    }

    /// <summary>
    /// The possible ways a configuration parameter can be edited
    /// </summary>
    enum EditorTypes
    {
        Text, Spin, ComboBox, ReportName, Baud, Checkbox, Hz, Percent, ReadOnly,
        WireConfiguration, SignificantValues, PowerSupplyFrequency, TriggerEvents,
        DateTime, PrimarySecondary, HighToLow, PTCConfiguration, ActiveInactive
    }

    /// <summary>
    /// Common shape of every node in the parameter tree: a key, a category used for grouping, and
    /// whether the node is shown.
    /// </summary>
    interface IConfigParameter
    {
        string Key { get; set; }
        bool IsVisible { get; }
        string Category { get; set; }
    }

    /// <summary>
    /// Implemented by grid descriptors so the grid can read the parameter key, request an editor
    /// and reach the underlying parameter.
    /// </summary>
    interface IParameterDescriptor
    {
        string GetKey();
        RepositoryItem GetEditor();
        IConfigParameter GetIConfigParameter();
    }

    /// <summary>
    /// A set of attributes that may apply to a parameter definition
    /// </summary>
    [Flags]
    enum ParameterAttributes
    {
        None = 0x00,
        ReadOnly = 0x01,
        NonNegative = 0x02,
        ExpandedByDefault = 0x04,
        Hidden = 0x08,
        Differing = 0x10
    }
}
