/*
 * Decodes a fixed-layout binary record into a dictionary of timestamped measurement values, each
 * stored under a short key string and carrying a readable label. The single parse method drops a
 * 26-byte prefix and then walks a running byte offset through two sections. The first is a
 * snapshot section where every value shares one timestamp. The second is a last-stored section,
 * starting at absolute offset 823, where each group of values follows its own 23-character ASCII
 * timestamp. Floats take 4 bytes and energy counters take 8-byte doubles, so each offset step must
 * match the width of the value just read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using ZalraNo;

namespace DorviDor
{
    /// <summary>
    /// Pairs each measurement with two string constants: a key (SS_ or LS_ prefix) used in the
    /// dictionary, and a label passed into each SnapShotValue. The only state is the result field.
    /// Nothing links a key to its byte position except the order of the reads in ParseSnapShotData,
    /// so moving a read moves every value after it.
    /// </summary>
    public class SnapShotDataBlock
    {
        #region Instantaneous
        //Snapshot Instantaneous
        //URMS [4]: Instantaneous RMS voltage per measurement channel [V]
        private const string SNAPSHOT_URMS1 = "Snapshot, URMS1";
        /// <summary>
        /// Keys and labels come in pairs throughout. Lookups in the returned dictionary must use
        /// the key spelling; the label only travels inside the stored value. Renaming a key changes
        /// what callers find, while renaming a label changes only the text stored with the value.
        /// </summary>
        private const string SS_URMS1 = "SS_URMS1";
        private const string SNAPSHOT_URMS2 = "Snapshot, URMS2";
        private const string SS_URMS2 = "SS_URMS2";
        private const string SNAPSHOT_URMS3 = "Snapshot, URMS3";
        private const string SS_URMS3 = "SS_URMS3";
        private const string SNAPSHOT_URMS4 = "Snapshot, URMS4";
        private const string SS_URMS4 = "SS_URMS4";
        //IRMS [4] Instantaneous RMS current per measurement channel [mA]
        private const string SNAPSHOT_IRMS1 = "Snapshot, IRMS1";
        /// <summary>
        /// The IRMS keys follow URMS in both sections. In the snapshot section they share its
        /// single timestamp; in the last-stored section they get a timestamp of their own.
        /// </summary>
        private const string SS_IRMS1 = "SS_IRMS1";
        private const string SNAPSHOT_IRMS2 = "Snapshot, IRMS2";
        private const string SS_IRMS2 = "SS_IRMS2";
        private const string SNAPSHOT_IRMS3 = "Snapshot, IRMS3";
        private const string SS_IRMS3 = "SS_IRMS3";
        private const string SNAPSHOT_IRMS4 = "Snapshot, IRMS4";
        private const string SS_IRMS4 = "SS_IRMS4";
        //Phase u1, u2, u3, u4: Instantaneous phase voltage U1, U2, U3, U4 [°]
        private const string SNAPSHOT_PHASE_U1 = "Snapshot, Phase, U1";
        /// <summary>
        /// Phase keys are spelled UP1 to UP4, not after their PHASE label constants, so a search
        /// for "PHASE" will not find the dictionary keys.
        /// </summary>
        private const string SS_UP1 = "SS_UP1";
        private const string SNAPSHOT_PHASE_U2 = "Snapshot, Phase, U2";
        private const string SS_UP2 = "SS_UP2";
        private const string SNAPSHOT_PHASE_U3 = "Snapshot, Phase, U3";
        private const string SS_UP3 = "SS_UP3";
        private const string SNAPSHOT_PHASE_U4 = "Snapshot, Phase, U4";
        private const string SS_UP4 = "SS_UP4";
        //Phase i1, i2, i3, i4: Instantaneous phase current I1, I2, I3, I4 [°]
        private const string SNAPSHOT_PHASE_I1 = "Snapshot, Phase, I1";
        /// <summary>
        /// The current-phase keys likewise use IP rather than the PHASE wording. They exist only in
        /// the snapshot section; the last-stored section has no phase values.
        /// </summary>
        private const string SS_IP1 = "SS_IP1";
        private const string SNAPSHOT_PHASE_I2 = "Snapshot, Phase, I2";
        private const string SS_IP2 = "SS_IP2";
        private const string SNAPSHOT_PHASE_I3 = "Snapshot, Phase, I3";
        private const string SS_IP3 = "SS_IP3";
        private const string SNAPSHOT_PHASE_I4 = "Snapshot, Phase, I4";
        private const string SS_IP4 = "SS_IP4";
        //P [4] Instantaneous active power 1, P2, P3, P4 [W]
        private const string SNAPSHOT_ActivePower_P1 = "Snapshot, Active power, P1";
        /// <summary>
        /// SS_P1–SS_P4 and SS_Q1–SS_Q4 close the first run of 4-byte floats; the reads after Q4
        /// switch to 8-byte values.
        /// </summary>
        private const string SS_P1 = "SS_P1";
        private const string SNAPSHOT_ActivePower_P2 = "Snapshot, Active power, P2";
        private const string SS_P2 = "SS_P2";
        private const string SNAPSHOT_ActivePower_P3 = "Snapshot, Active power, P3";
        private const string SS_P3 = "SS_P3";
        private const string SNAPSHOT_ActivePower_P4 = "Snapshot, Active power, P4";
        private const string SS_P4 = "SS_P4";
        //Q [4] Instantaneous reactive power Q1, Q2, Q3, Q4 [VAr]
        private const string SNAPSHOT_ReactivePower_Q1 = "Snapshot, Reactive power, Q1";
        private const string SS_Q1 = "SS_Q1";
        private const string SNAPSHOT_ReactivePower_Q2 = "Snapshot, Reactive power, Q2";
        private const string SS_Q2 = "SS_Q2";
        private const string SNAPSHOT_ReactivePower_Q3 = "Snapshot, Reactive power, Q3";
        private const string SS_Q3 = "SS_Q3";
        private const string SNAPSHOT_ReactivePower_Q4 = "Snapshot, Reactive power, Q4";
        private const string SS_Q4 = "SS_Q4";
        #endregion Instantaneous

        #region Energy
        //Snapshot Energy
        //Wa1, Wa2, Wa3, Wa4: Active energy counters 1, 2, 3, 4 [Wh]
        private const string SNAPSHOT_ActiveEnergy_Wa1 = "Snapshot, Active energy, Wa1";
        private const string SS_WA1 = "SS_WA1";
        private const string SNAPSHOT_ActiveEnergy_Wa2 = "Snapshot, Active energy, Wa2";
        private const string SS_WA2 = "SS_WA2";
        private const string SNAPSHOT_ActiveEnergy_Wa3 = "Snapshot, Active energy, Wa3";
        private const string SS_WA3 = "SS_WA3";
        private const string SNAPSHOT_ActiveEnergy_Wa4 = "Snapshot, Active energy, Wa4";
        private const string SS_WA4 = "SS_WA4";
        //Wr1, Wr2, Wr3, Wr4: Reactive energy counters 1, 2, 3, 4 [VArh]
        private const string SNAPSHOT_ReactiveEnergy_Wr1 = "Snapshot, Reactive energy, Wr1";
        /// <summary>
        /// The reactive counters sit right after the four active counters, so WR1 starts 32 bytes
        /// after WA1 in either section.
        /// </summary>
        private const string SS_WR1 = "SS_WR1";
        private const string SNAPSHOT_ReactiveEnergy_Wr2 = "Snapshot, Reactive energy, Wr2";
        private const string SS_WR2 = "SS_WR2";
        private const string SNAPSHOT_ReactiveEnergy_Wr3 = "Snapshot, Reactive energy, Wr3";
        private const string SS_WR3 = "SS_WR3";
        private const string SNAPSHOT_ReactiveEnergy_Wr4 = "Snapshot, Reactive energy, Wr4";
        private const string SS_WR4 = "SS_WR4";
        //waimp: Total active energy, import [Wh]
        private const string SNAPSHOT_TotActEnergyImp_Waimp = "Snapshot, Total act. energy, imp., Waimp";
        /// <summary>
        /// The four totals follow the per-channel counters directly in the layout: active import,
        /// active export, reactive import, reactive export, all doubles.
        /// </summary>
        private const string SS_WAIMP = "SS_WAIMP";
        //waexp: Total active energy, export [Wh]
        private const string SNAPSHOT_TotActEnergyExp_Waexp = "Snapshot, Total act. energy, exp., Waexp";
        private const string SS_WAEXP = "SS_WAEXP";
        //wrimp: Total reactive energy, import [VArh]
        private const string SNAPSHOT_TotReactEnergyImp_Wrimp = "Snapshot, Total react. energy, imp., Wrimp";
        private const string SS_WRIMP = "SS_WRIMP";
        //wrexp: Total reactive energy, export [VArh]
        private const string SNAPSHOT_TotReactEnergyExp_Wrexp = "Snapshot, Total react. energy, exp., Wrexp";
        private const string SS_WREXP = "SS_WREXP";
        #endregion Energy

        #region Misc
        //Snapshot Misc
        //UTHD [4] Instantaneous total harmonics distortion of Urms per measurement channel [%]
        private const string SNAPSHOT_UTHD1 = "Snapshot, UTHD1";
        /// <summary>
        /// Distortion keys start the third run of snapshot values, which returns to 4-byte floats
        /// right after the last double.
        /// </summary>
        private const string SS_UTHD1 = "SS_UTHD1";
        private const string SNAPSHOT_UTHD2 = "Snapshot, UTHD2";
        private const string SS_UTHD2 = "SS_UTHD2";
        private const string SNAPSHOT_UTHD3 = "Snapshot, UTHD3";
        private const string SS_UTHD3 = "SS_UTHD3";
        private const string SNAPSHOT_UTHD4 = "Snapshot, UTHD4";
        private const string SS_UTHD4 = "SS_UTHD4";
        //ITHD [4] Instantaneous total harmonics distortion of Irms per measurement channel [%]
        private const string SNAPSHOT_ITHD1 = "Snapshot, ITHD1";
        /// <summary>
        /// ITHD follows UTHD directly, in this section and in the last-stored one, where both
        /// groups share one timestamp.
        /// </summary>
        private const string SS_ITHD1 = "SS_ITHD1";
        private const string SNAPSHOT_ITHD2 = "Snapshot, ITHD2";
        private const string SS_ITHD2 = "SS_ITHD2";
        private const string SNAPSHOT_ITHD3 = "Snapshot, ITHD3";
        private const string SS_ITHD3 = "SS_ITHD3";
        private const string SNAPSHOT_ITHD4 = "Snapshot, ITHD4";
        private const string SS_ITHD4 = "SS_ITHD4";
        //URMS_min [4]: Instantaneous RMS voltage per measurement channel [V]
        private const string SNAPSHOT_URMS1_MIN = "Snapshot, URMS1_min";
        /// <summary>
        /// The minimum and maximum keys use UMIN/UMAX and IMIN/IMAX, while their labels keep the
        /// URMS/IRMS spelling with a suffix.
        /// </summary>
        private const string SS_UMIN1 = "SS_UMIN1";
        private const string SNAPSHOT_URMS2_MIN = "Snapshot, URMS2_min";
        private const string SS_UMIN2 = "SS_UMIN2";
        private const string SNAPSHOT_URMS3_MIN = "Snapshot, URMS3_min";
        private const string SS_UMIN3 = "SS_UMIN3";
        private const string SNAPSHOT_URMS4_MIN = "Snapshot, URMS4_min";
        private const string SS_UMIN4 = "SS_UMIN4";
        //URMS_max [4]: Instantaneous RMS voltage per measurement channel [V]
        private const string SNAPSHOT_URMS1_MAX = "Snapshot, URMS1_max";
        /// <summary>
        /// The maximum voltages come right after all four minimum voltages, not interleaved with
        /// them.
        /// </summary>
        private const string SS_UMAX1 = "SS_UMAX1";
        private const string SNAPSHOT_URMS2_MAX = "Snapshot, URMS2_max";
        private const string SS_UMAX2 = "SS_UMAX2";
        private const string SNAPSHOT_URMS3_MAX = "Snapshot, URMS3_max";
        private const string SS_UMAX3 = "SS_UMAX3";
        private const string SNAPSHOT_URMS4_MAX = "Snapshot, URMS4_max";
        private const string SS_UMAX4 = "SS_UMAX4";
        //IRMS_min [4] Instantaneous RMS current per measurement channel [mA]
        private const string SNAPSHOT_IRMS1_MIN = "Snapshot, IRMS1_min";
        /// <summary>
        /// The current minima and maxima follow the voltage ones in the same min-then-max order.
        /// </summary>
        private const string SS_IMIN1 = "SS_IMIN1";
        private const string SNAPSHOT_IRMS2_MIN = "Snapshot, IRMS2_min";
        private const string SS_IMIN2 = "SS_IMIN2";
        private const string SNAPSHOT_IRMS3_MIN = "Snapshot, IRMS3_min";
        private const string SS_IMIN3 = "SS_IMIN3";
        private const string SNAPSHOT_IRMS4_MIN = "Snapshot, IRMS4_min";
        private const string SS_IMIN4 = "SS_IMIN4";
        //IRMS_max [4] Instantaneous RMS current per measurement channel [mA]
        private const string SNAPSHOT_IRMS1_MAX = "Snapshot, IRMS1_max";
        private const string SS_IMAX1 = "SS_IMAX1";
        private const string SNAPSHOT_IRMS2_MAX = "Snapshot, IRMS2_max";
        private const string SS_IMAX2 = "SS_IMAX2";
        private const string SNAPSHOT_IRMS3_MAX = "Snapshot, IRMS3_max";
        private const string SS_IMAX3 = "SS_IMAX3";
        private const string SNAPSHOT_IRMS4_MAX = "Snapshot, IRMS4_max";
        private const string SS_IMAX4 = "SS_IMAX4";
        //G [4] Instantaneous flicker strength per measurement channel 
        private const string SNAPSHOT_G1 = "Snapshot, G1";
        /// <summary>
        /// G keys exist in both sections with different prefixes: SS_G in the snapshot section, and
        /// LS_G at the very end of the last-stored section.
        /// </summary>
        private const string SS_G1 = "SS_G1";
        private const string SNAPSHOT_G2 = "Snapshot, G2";
        private const string SS_G2 = "SS_G2";
        private const string SNAPSHOT_G3 = "Snapshot, G3";
        private const string SS_G3 = "SS_G3";
        private const string SNAPSHOT_G4 = "Snapshot, G4";
        private const string SS_G4 = "SS_G4";
        //PCF_u [4] Instantaneous voltage phase correction factor 
        private const string SNAPSHOT_PCFU1 = "Snapshot, Phase Corr. Factor U1";
        /// <summary>
        /// The correction-factor groups (PCFU, PCFI, ACI) and the HV group have no last-stored
        /// counterpart; they are read only from the snapshot section.
        /// </summary>
        private const string SS_PCFU1 = "SS_PCFU1";
        private const string SNAPSHOT_PCFU2 = "Snapshot, Phase Corr. Factor U2";
        private const string SS_PCFU2 = "SS_PCFU2";
        private const string SNAPSHOT_PCFU3 = "Snapshot, Phase Corr. Factor U3";
        private const string SS_PCFU3 = "SS_PCFU3";
        private const string SNAPSHOT_PCFU4 = "Snapshot, Phase Corr. Factor U4";
        private const string SS_PCFU4 = "SS_PCFU4";
        //PCF_i [4] Instantaneous current phase correction factor 
        private const string SNAPSHOT_PCFI1 = "Snapshot, Phase Corr. Factor I1";
        /// <summary>
        /// Current phase-correction factors follow the voltage ones, each channel in order 1 to 4.
        /// </summary>
        private const string SS_PCFI1 = "SS_PCFI1";
        private const string SNAPSHOT_PCFI2 = "Snapshot, Phase Corr. Factor I2";
        private const string SS_PCFI2 = "SS_PCFI2";
        private const string SNAPSHOT_PCFI3 = "Snapshot, Phase Corr. Factor I3";
        private const string SS_PCFI3 = "SS_PCFI3";
        private const string SNAPSHOT_PCFI4 = "Snapshot, Phase Corr. Factor I4";
        private const string SS_PCFI4 = "SS_PCFI4";
        //ACI [4] Amplitude correction 
        private const string SNAPSHOT_ACI1 = "Snapshot, Amplitude correction, I1";
        private const string SS_ACI1 = "SS_ACI1";
        private const string SNAPSHOT_ACI2 = "Snapshot, Amplitude correction, I2";
        private const string SS_ACI2 = "SS_ACI2";
        private const string SNAPSHOT_ACI3 = "Snapshot, Amplitude correction, I3";
        private const string SS_ACI3 = "SS_ACI3";
        private const string SNAPSHOT_ACI4 = "Snapshot, Amplitude correction, I4";
        private const string SS_ACI4 = "SS_ACI4";
        //HV
        private const string SNAPSHOT_HV1 = "Snapshot, HV1";
        /// <summary>
        /// HV is the last snapshot group. HV4 is read at byte 387 of the shifted buffer, ending at
        /// 391.
        /// </summary>
        private const string SS_HV1 = "SS_HV1";
        private const string SNAPSHOT_HV2 = "Snapshot, HV2";
        private const string SS_HV2 = "SS_HV2";
        private const string SNAPSHOT_HV3 = "Snapshot, HV3";
        private const string SS_HV3 = "SS_HV3";
        private const string SNAPSHOT_HV4 = "Snapshot, HV4";
        private const string SS_HV4 = "SS_HV4";
        #endregion Misc

        //#######################################################################################
        // LAST STORED VALUES 
        //#######################################################################################
        #region Last Stored
        //Snapshot Instantaneous: Last stored
        //URMS [4]: Instantaneous RMS voltage per measurement channel [V]
        public const string LAST_STORED_URMS1 = "Last stored, URMS1";
        /// <summary>
        /// Only the last-stored URMS and IRMS constants are public; every other constant in the
        /// class is private. These eight keys are therefore the only dictionary keys other classes
        /// can refer to through a constant of this class.
        /// </summary>
        public const string LS_URMS1 = "LS_URMS1";
        public const string LAST_STORED_URMS2 = "Last stored, URMS2";
        public const string LS_URMS2 = "LS_URMS2";
        public const string LAST_STORED_URMS3 = "Last stored, URMS3";
        public const string LS_URMS3 = "LS_URMS3";
        public const string LAST_STORED_URMS4 = "Last stored, URMS4";
        public const string LS_URMS4 = "LS_URMS4";
        //IRMS [4] Instantaneous RMS current per measurement channel [mA]
        public const string LAST_STORED_IRMS1 = "Last stored, IRMS1";
        /// <summary>
        /// LS_IRMS1–LS_IRMS4 are public like the URMS keys above and use a separate timestamp from
        /// them.
        /// </summary>
        public const string LS_IRMS1 = "LS_IRMS1";
        public const string LAST_STORED_IRMS2 = "Last stored, IRMS2";
        public const string LS_IRMS2 = "LS_IRMS2";
        public const string LAST_STORED_IRMS3 = "Last stored, IRMS3";
        public const string LS_IRMS3 = "LS_IRMS3";
        public const string LAST_STORED_IRMS4 = "Last stored, IRMS4";
        public const string LS_IRMS4 = "LS_IRMS4";
        //P [4] Instantaneous active power 1, P2, P3, P4 [W]
        private const string LAST_STORED_ActivePower_P1 = "Last stored, Active power, P1";
        /// <summary>
        /// From here on the last-stored constants are private again. The P and Q groups share a
        /// single timestamp when parsed.
        /// </summary>
        private const string LS_P1 = "LS_P1";
        private const string LAST_STORED_ActivePower_P2 = "Last stored, Active power, P2";
        private const string LS_P2 = "LS_P2";
        private const string LAST_STORED_ActivePower_P3 = "Last stored, Active power, P3";
        private const string LS_P3 = "LS_P3";
        private const string LAST_STORED_ActivePower_P4 = "Last stored, Active power, P4";
        private const string LS_P4 = "LS_P4";
        //Q [4] Instantaneous reactive power Q1, Q2, Q3, Q4 [VAr]
        private const string LAST_STORED_ReactivePower_Q1 = "Last stored, Reactive power, Q1";
        /// <summary>
        /// LS_Q keys get no timestamp of their own; their values take the time parsed before LS_P1.
        /// </summary>
        private const string LS_Q1 = "LS_Q1";
        private const string LAST_STORED_ReactivePower_Q2 = "Last stored, Reactive power, Q2";
        private const string LS_Q2 = "LS_Q2";
        private const string LAST_STORED_ReactivePower_Q3 = "Last stored, Reactive power, Q3";
        private const string LS_Q3 = "LS_Q3";
        private const string LAST_STORED_ReactivePower_Q4 = "Last stored, Reactive power, Q4";
        private const string LS_Q4 = "LS_Q4";
        //Snapshot Energy: Last stored
        //Wa1, Wa2, Wa3, Wa4: Active energy counters 1, 2, 3, 4 [Wh]
        private const string LAST_STORED_ActiveEnergy_Wa1 = "Last stored, Active energy, Wa1";
        /// <summary>
        /// The last-stored energy keys mirror the snapshot ones with an LS_ prefix. They are
        /// likewise read as doubles, all under one timestamp.
        /// </summary>
        private const string LS_WA1 = "LS_WA1";
        private const string LAST_STORED_ActiveEnergy_Wa2 = "Last stored, Active energy, Wa2";
        private const string LS_WA2 = "LS_WA2";
        private const string LAST_STORED_ActiveEnergy_Wa3 = "Last stored, Active energy, Wa3";
        private const string LS_WA3 = "LS_WA3";
        private const string LAST_STORED_ActiveEnergy_Wa4 = "Last stored, Active energy, Wa4";
        private const string LS_WA4 = "LS_WA4";
        //Wr1, Wr2, Wr3, Wr4: Reactive energy counters 1, 2, 3, 4 [VArh]
        private const string LAST_STORED_ReactiveEnergy_Wr1 = "Last stored, Reactive energy, Wr1";
        /// <summary>
        /// LS_WR1–LS_WR4 directly follow LS_WA4 with no timestamp in between.
        /// </summary>
        private const string LS_WR1 = "LS_WR1";
        private const string LAST_STORED_ReactiveEnergy_Wr2 = "Last stored, Reactive energy, Wr2";
        private const string LS_WR2 = "LS_WR2";
        private const string LAST_STORED_ReactiveEnergy_Wr3 = "Last stored, Reactive energy, Wr3";
        private const string LS_WR3 = "LS_WR3";
        private const string LAST_STORED_ReactiveEnergy_Wr4 = "Last stored, Reactive energy, Wr4";
        private const string LS_WR4 = "LS_WR4";
        //waimp: Total active energy, import [Wh]
        private const string LAST_STORED_TotActEnergyImp_Waimp = "Last stored, Total act. energy, imp., Waimp";
        /// <summary>
        /// The last-stored totals share the energy group's timestamp, and LS_WREXP is the last
        /// double in the record.
        /// </summary>
        private const string LS_WAIMP = "LS_WAIMP";
        //waexp: Total active energy, export [Wh]
        private const string LAST_STORED_TotActEnergyExp_Waexp = "Last stored, Total act. energy, exp., Waexp";
        private const string LS_WAEXP = "LS_WAEXP";
        //wrimp: Total reactive energy, import [VArh]
        private const string LAST_STORED_TotReactEnergyImp_Wrimp = "Last stored, Total react. energy, imp., Wrimp";
        private const string LS_WRIMP = "LS_WRIMP";
        //wrexp: Total reactive energy, export [VArh]
        private const string LAST_STORED_TotReactEnergyExp_Wrexp = "Last stored, Total react. energy, exp., Wrexp";
        private const string LS_WREXP = "LS_WREXP";
        //Snapshot Misc: Last stored
        //UTHD [4] Instantaneous total harmonics distortion of Urms per measurement channel [%]
        private const string LAST_STORED_UTHD1 = "Last stored, UTHD1";
        /// <summary>
        /// The UTHD and ITHD last-stored values share one timestamp, read immediately before
        /// LS_UTHD1.
        /// </summary>
        private const string LS_UTHD1 = "LS_UTHD1";
        private const string LAST_STORED_UTHD2 = "Last stored, UTHD2";
        private const string LS_UTHD2 = "LS_UTHD2";
        private const string LAST_STORED_UTHD3 = "Last stored, UTHD3";
        private const string LS_UTHD3 = "LS_UTHD3";
        private const string LAST_STORED_UTHD4 = "Last stored, UTHD4";
        private const string LS_UTHD4 = "LS_UTHD4";
        //ITHD [4] Instantaneous total harmonics distortion of Irms per measurement channel [%]
        private const string LAST_STORED_ITHD1 = "Last stored, ITHD1";
        /// <summary>
        /// LS_ITHD4 is followed by the timestamp for the PST group.
        /// </summary>
        private const string LS_ITHD1 = "LS_ITHD1";
        private const string LAST_STORED_ITHD2 = "Last stored, ITHD2";
        private const string LS_ITHD2 = "LS_ITHD2";
        private const string LAST_STORED_ITHD3 = "Last stored, ITHD3";
        private const string LS_ITHD3 = "LS_ITHD3";
        private const string LAST_STORED_ITHD4 = "Last stored, ITHD4";
        private const string LS_ITHD4 = "LS_ITHD4";
        //PST [4] Instantaneous short term Pst flicker level for calrevel.scc1.data.MeasurementData channels 
        private const string LAST_STORED_PST1 = "Last stored, PST1";
        /// <summary>
        /// PST and PLT keys appear only in the last-stored section; the snapshot section has no
        /// matching SS_ keys. Each of the two groups has its own timestamp block.
        /// </summary>
        private const string LS_PST1 = "LS_PST1";
        private const string LAST_STORED_PST2 = "Last stored, PST2";
        private const string LS_PST2 = "LS_PST2";
        private const string LAST_STORED_PST3 = "Last stored, PST3";
        private const string LS_PST3 = "LS_PST3";
        private const string LAST_STORED_PST4 = "Last stored, PST4";
        private const string LS_PST4 = "LS_PST4";
        //PLT [4] Instantaneous long term Plt flicker level for calrevel.scc1.data.MeasurementData channels 
        private const string LAST_STORED_PLT1 = "Last stored, PLT1";
        /// <summary>
        /// PLT values come after all four PST values, with a new timestamp between the groups.
        /// </summary>
        private const string LS_PLT1 = "LS_PLT1";
        private const string LAST_STORED_PLT2 = "Last stored, PLT2";
        private const string LS_PLT2 = "LS_PLT2";
        private const string LAST_STORED_PLT3 = "Last stored, PLT3";
        private const string LS_PLT3 = "LS_PLT3";
        private const string LAST_STORED_PLT4 = "Last stored, PLT4";
        private const string LS_PLT4 = "LS_PLT4";
        //G [4] Instantaneous flicker strength per measurement channel 
        private const string LAST_STORED_G1 = "Last stored, G1";
        /// <summary>
        /// LS_G1–LS_G4 are the final entries added to the dictionary.
        /// </summary>
        private const string LS_G1 = "LS_G1";
        private const string LAST_STORED_G2 = "Last stored, G2";
        private const string LS_G2 = "LS_G2";
        private const string LAST_STORED_G3 = "Last stored, G3";
        private const string LS_G3 = "LS_G3";
        private const string LAST_STORED_G4 = "Last stored, G4";
        private const string LS_G4 = "LS_G4";
        #endregion Last Stored

        /// <summary>
        /// Holds the dictionary built by the most recent ParseSnapShotData call. It is null until
        /// the first call and is replaced, not cleared, on each later call, so a dictionary
        /// obtained earlier keeps its old contents. It is assigned before any bytes are parsed, so
        /// if parsing throws part way, the field holds only the entries added before that point.
        /// </summary>
        public Dictionary<string, SnapShotValue> snapShotValue_Dictionary;
        
        /// <summary>
        /// Builds 128 entries: 80 from the snapshot section and 48 from the last-stored section.
        /// dataIn must be at least 26 bytes long, or Array.Copy rejects the negative length. A
        /// timestamp that does not match the exact pattern makes DateTime.ParseExact throw a
        /// FormatException. Multi-byte values are read with BitConverter, which follows the byte
        /// order of the running machine. Since every entry goes in through Dictionary.Add, the key
        /// constants must stay distinct or the method throws.
        /// </summary>
        public Dictionary<string, SnapShotValue> ParseSnapShotData(byte[] dataIn)
        {
            // The copy is sized to the full input, not the input minus 26. Every offset below
            // indexes this shifted buffer: buffer offset N is dataIn offset N + 26, and the last
            // 26 bytes of byteArray stay zero.
            byte[] byteArray = new byte[dataIn.Length];
            // Drops the first 26 input bytes; all later offsets count from the byte right after
            // them.
            Array.Copy(dataIn, 26, byteArray, 0, dataIn.Length-26);
            // A fresh dictionary per call keeps a repeated parse from failing on Add with keys
            // left over from an earlier record.
            snapShotValue_Dictionary = new Dictionary<string, SnapShotValue>();

            //Create encoding object
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            // dateString and sampleTime are reused: each timestamp read overwrites them, and every
            // value added afterwards takes the latest sampleTime until the next timestamp.
            string dateString;
            DateTime sampleTime;
            // Starts at 19 rather than 23 because each snapshot read adds its step before reading:
            // 19 + 4 = 23, the first byte after the timestamp at 0..22.
            int dataOffset = 19;

            #region Instantaneous values
            // The timestamp fills bytes 0..22, since "yyyy-MM-dd;HH:mm:ss;fff" is exactly 23
            // characters. ASCIIEncoding turns any byte above 0x7F into '?', which then fails the
            // exact parse.
            dateString = asciiEncoding.GetString(byteArray, 0, 23);
            // InvariantInfo makes the parse independent of the current culture, and the resulting
            // DateTime has Kind Unspecified.
            sampleTime = DateTime.ParseExact(dateString, @"yyyy-MM-dd;HH:mm:ss;fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            
            // Every snapshot value shares the one timestamp parsed above. URMS1..URMS4 sit at
            // bytes 23, 27, 31 and 35.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_URMS1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_URMS1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_URMS2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_URMS2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_URMS3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_URMS3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_URMS4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_URMS4));

            // IRMS1..IRMS4 are at 39, 43, 47 and 51.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IRMS1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_IRMS1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IRMS2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_IRMS2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IRMS3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_IRMS3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IRMS4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_IRMS4));
            
            // UP1..UP4 are at 55, 59, 63 and 67.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UP1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PHASE_U1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UP2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PHASE_U2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UP3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PHASE_U3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UP4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PHASE_U4));
      
            // IP1..IP4 are at 71, 75, 79 and 83.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IP1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PHASE_I1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IP2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PHASE_I2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IP3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PHASE_I3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IP4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PHASE_I4));
     
            // P1..P4 are at 87, 91, 95 and 99.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_P1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ActivePower_P1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_P2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ActivePower_P2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_P3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ActivePower_P3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_P4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ActivePower_P4));

            // Q1..Q4 are at 103, 107, 111 and 115; Q4 covers bytes 115..118.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_Q1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ReactivePower_Q1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_Q2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ReactivePower_Q2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_Q3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ReactivePower_Q3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_Q4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ReactivePower_Q4));
            #endregion Instantaneous values 
            //Energy double
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_WA1, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), SNAPSHOT_ActiveEnergy_Wa1));
            dataOffset += 8; snapShotValue_Dictionary.Add(SS_WA2, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), SNAPSHOT_ActiveEnergy_Wa2));
            dataOffset += 8; snapShotValue_Dictionary.Add(SS_WA3, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), SNAPSHOT_ActiveEnergy_Wa3));
            dataOffset += 8; snapShotValue_Dictionary.Add(SS_WA4, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), SNAPSHOT_ActiveEnergy_Wa4));
                    
            // WR1..WR4 are at 151, 159, 167 and 175.
            dataOffset += 8; snapShotValue_Dictionary.Add(SS_WR1, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), SNAPSHOT_ReactiveEnergy_Wr1));
            dataOffset += 8; snapShotValue_Dictionary.Add(SS_WR2, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), SNAPSHOT_ReactiveEnergy_Wr2));
            dataOffset += 8; snapShotValue_Dictionary.Add(SS_WR3, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), SNAPSHOT_ReactiveEnergy_Wr3));
            dataOffset += 8; snapShotValue_Dictionary.Add(SS_WR4, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), SNAPSHOT_ReactiveEnergy_Wr4));
                    
            // The totals are at 183 (WAIMP), 191, 199 and 207 (WREXP, covering 207..214).
            dataOffset += 8; snapShotValue_Dictionary.Add(SS_WAIMP, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), SNAPSHOT_TotActEnergyImp_Waimp));
            dataOffset += 8; snapShotValue_Dictionary.Add(SS_WAEXP, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), SNAPSHOT_TotActEnergyExp_Waexp));
            dataOffset += 8; snapShotValue_Dictionary.Add(SS_WRIMP, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), SNAPSHOT_TotReactEnergyImp_Wrimp));
            dataOffset += 8; snapShotValue_Dictionary.Add(SS_WREXP, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), SNAPSHOT_TotReactEnergyExp_Wrexp));

            // Steps over the 8-byte WREXP (207 + 8 = 215) before switching back to 4-byte floats;
            // a step of 4 here would start UTHD1 inside that double.
            dataOffset += 8;
            // UTHD1..UTHD4 are at 215, 219, 223 and 227.
            snapShotValue_Dictionary.Add(SS_UTHD1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_UTHD1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UTHD2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_UTHD2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UTHD3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_UTHD3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UTHD4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_UTHD4));

            // ITHD1..ITHD4 are at 231, 235, 239 and 243.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_ITHD1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ITHD1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_ITHD2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ITHD2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_ITHD3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ITHD3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_ITHD4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ITHD4));

            // UMIN1..UMIN4 are at 247, 251, 255 and 259.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UMIN1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_URMS1_MIN));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UMIN2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_URMS2_MIN));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UMIN3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_URMS3_MIN));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UMIN4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_URMS4_MIN));

            // UMAX1..UMAX4 are at 263, 267, 271 and 275.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UMAX1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_URMS1_MAX));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UMAX2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_URMS2_MAX));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UMAX3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_URMS3_MAX));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_UMAX4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_URMS4_MAX));

            // IMIN1..IMIN4 are at 279, 283, 287 and 291.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IMIN1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_IRMS1_MIN));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IMIN2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_IRMS2_MIN));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IMIN3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_IRMS3_MIN));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IMIN4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_IRMS4_MIN));

            // IMAX1..IMAX4 are at 295, 299, 303 and 307.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IMAX1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_IRMS1_MAX));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IMAX2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_IRMS2_MAX));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IMAX3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_IRMS3_MAX));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_IMAX4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_IRMS4_MAX));

            // G1..G4 are at 311, 315, 319 and 323.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_G1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_G1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_G2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_G2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_G3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_G3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_G4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_G4));

            // PCFU1..PCFU4 are at 327, 331, 335 and 339.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_PCFU1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PCFU1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_PCFU2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PCFU2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_PCFU3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PCFU3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_PCFU4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PCFU4));

            // PCFI1..PCFI4 are at 343, 347, 351 and 355.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_PCFI1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PCFI1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_PCFI2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PCFI2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_PCFI3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PCFI3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_PCFI4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_PCFI4));

            // ACI1..ACI4 are at 359, 363, 367 and 371.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_ACI1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ACI1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_ACI2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ACI2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_ACI3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ACI3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_ACI4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_ACI4));

            // HV1..HV4 are at 375, 379, 383 and 387; the snapshot reads end at byte 391.
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_HV1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_HV1));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_HV2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_HV2));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_HV3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_HV3));
            dataOffset += 4; snapShotValue_Dictionary.Add(SS_HV4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), SNAPSHOT_HV4));
            //#######################################################################################
            // LAST STORED VALUES 
            //Last stored instantaneous
            dataOffset = 823;
            // The offset is set absolutely, not advanced, so the last-stored layout does not
            // depend on the snapshot reads above. Bytes 391 through 822 of the shifted buffer are
            // not read, and the first last-stored timestamp fills 823..845.
            dateString = asciiEncoding.GetString(byteArray, dataOffset, 23);
            // From here on sampleTime changes per group, so each last-stored value carries the
            // timestamp of the block it follows, not the snapshot time.
            sampleTime = DateTime.ParseExact(dateString, @"yyyy-MM-dd;HH:mm:ss;fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            // Unlike the snapshot section, the step to the first value comes after the timestamp
            // read: 823 + 23 = 846 for LS_URMS1, then 850, 854 and 858.
            dataOffset += 23;
            snapShotValue_Dictionary.Add(LS_URMS1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_URMS1));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_URMS2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_URMS2));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_URMS3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_URMS3));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_URMS4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_URMS4));

            // The += 4 steps past LS_URMS4 (858 + 4 = 862), where the next timestamp starts. Each
            // block below repeats this: advance over the previous value's width, then read 23
            // characters.
            dataOffset += 4; //Timestamp
            dateString = asciiEncoding.GetString(byteArray, dataOffset, 23);
            sampleTime = DateTime.ParseExact(dateString, @"yyyy-MM-dd;HH:mm:ss;fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            // 862 + 23 = 885, so LS_IRMS1..4 are at 885, 889, 893 and 897.
            dataOffset += 23;
            snapShotValue_Dictionary.Add(LS_IRMS1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_IRMS1));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_IRMS2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_IRMS2));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_IRMS3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_IRMS3));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_IRMS4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_IRMS4));
           
            // The third timestamp fills 901..923.
            dataOffset += 4; //Timestamp
            dateString = asciiEncoding.GetString(byteArray, dataOffset, 23);
            sampleTime = DateTime.ParseExact(dateString, @"yyyy-MM-dd;HH:mm:ss;fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            // LS_P1..LS_P4 are at 924, 928, 932 and 936.
            dataOffset += 23;
            snapShotValue_Dictionary.Add(LS_P1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_ActivePower_P1));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_P2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_ActivePower_P2));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_P3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_ActivePower_P3));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_P4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_ActivePower_P4));

            // The Q values follow the P values with no timestamp between them, at 940, 944, 948
            // and 952, so they take the P group's time.
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_Q1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_ReactivePower_Q1));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_Q2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_ReactivePower_Q2));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_Q3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_ReactivePower_Q3));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_Q4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_ReactivePower_Q4));

            // The fourth timestamp starts at 956 (952 + 4) and ends at 978.
            dataOffset += 4; //Timestamp
            dateString = asciiEncoding.GetString(byteArray, dataOffset, 23);
            sampleTime = DateTime.ParseExact(dateString, @"yyyy-MM-dd;HH:mm:ss;fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            // 956 + 23 = 979, where the last-stored energy doubles begin.
            dataOffset += 23;

            // The energy doubles step by 8: WA1..WA4 are at 979, 987, 995 and 1003.
            snapShotValue_Dictionary.Add(LS_WA1, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), LAST_STORED_ActiveEnergy_Wa1));
            dataOffset += 8; snapShotValue_Dictionary.Add(LS_WA2, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), LAST_STORED_ActiveEnergy_Wa2));
            dataOffset += 8; snapShotValue_Dictionary.Add(LS_WA3, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), LAST_STORED_ActiveEnergy_Wa3));
            dataOffset += 8; snapShotValue_Dictionary.Add(LS_WA4, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), LAST_STORED_ActiveEnergy_Wa4));

            // WR1..WR4 are at 1011, 1019, 1027 and 1035.
            dataOffset += 8; snapShotValue_Dictionary.Add(LS_WR1, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), LAST_STORED_ReactiveEnergy_Wr1));
            dataOffset += 8; snapShotValue_Dictionary.Add(LS_WR2, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), LAST_STORED_ReactiveEnergy_Wr2));
            dataOffset += 8; snapShotValue_Dictionary.Add(LS_WR3, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), LAST_STORED_ReactiveEnergy_Wr3));
            dataOffset += 8; snapShotValue_Dictionary.Add(LS_WR4, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), LAST_STORED_ReactiveEnergy_Wr4));

            // The totals are at 1043, 1051, 1059 and 1067.
            dataOffset += 8; snapShotValue_Dictionary.Add(LS_WAIMP, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), LAST_STORED_TotActEnergyImp_Waimp));
            dataOffset += 8; snapShotValue_Dictionary.Add(LS_WAEXP, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), LAST_STORED_TotActEnergyExp_Waexp));
            dataOffset += 8; snapShotValue_Dictionary.Add(LS_WRIMP, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), LAST_STORED_TotReactEnergyImp_Wrimp));
            dataOffset += 8; snapShotValue_Dictionary.Add(LS_WREXP, new SnapShotValue(sampleTime, BitConverter.ToDouble(byteArray, dataOffset), LAST_STORED_TotReactEnergyExp_Wrexp));
 
            // Steps over the 8-byte LS_WREXP (1067 + 8 = 1075) to the fifth timestamp; a 4-byte
            // step here would shift every later block by 4.
            dataOffset += 8; //Timestamp
            dateString = asciiEncoding.GetString(byteArray, dataOffset, 23);
            sampleTime = DateTime.ParseExact(dateString, @"yyyy-MM-dd;HH:mm:ss;fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            // 1075 + 23 = 1098, so UTHD1..4 are at 1098, 1102, 1106 and 1110.
            dataOffset += 23;
            snapShotValue_Dictionary.Add(LS_UTHD1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_UTHD1));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_UTHD2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_UTHD2));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_UTHD3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_UTHD3));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_UTHD4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_UTHD4));

            // ITHD1..4 are at 1114, 1118, 1122 and 1126, sharing the UTHD timestamp.
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_ITHD1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_ITHD1));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_ITHD2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_ITHD2));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_ITHD3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_ITHD3));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_ITHD4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_ITHD4));

            // The sixth timestamp starts at 1130 and ends at 1152.
            dataOffset += 4; //Timestamp
            dateString = asciiEncoding.GetString(byteArray, dataOffset, 23);
            sampleTime = DateTime.ParseExact(dateString, @"yyyy-MM-dd;HH:mm:ss;fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            // PST1..4 are at 1153, 1157, 1161 and 1165.
            dataOffset += 23;
            snapShotValue_Dictionary.Add(LS_PST1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_PST1));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_PST2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_PST2));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_PST3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_PST3));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_PST4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_PST4));

            // The seventh timestamp starts at 1169.
            dataOffset += 4; //Timestamp
            dateString = asciiEncoding.GetString(byteArray, dataOffset, 23);
            sampleTime = DateTime.ParseExact(dateString, @"yyyy-MM-dd;HH:mm:ss;fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            // PLT1..4 are at 1192, 1196, 1200 and 1204.
            dataOffset += 23;
            snapShotValue_Dictionary.Add(LS_PLT1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_PLT1));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_PLT2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_PLT2));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_PLT3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_PLT3));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_PLT4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_PLT4));

            // The eighth and last timestamp starts at 1208.
            dataOffset += 4; //Timestamp
            dateString = asciiEncoding.GetString(byteArray, dataOffset, 23);
            sampleTime = DateTime.ParseExact(dateString, @"yyyy-MM-dd;HH:mm:ss;fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            // G1..4 are at 1231, 1235, 1239 and 1243.
            dataOffset += 23;
            snapShotValue_Dictionary.Add(LS_G1, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_G1));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_G2, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_G2));
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_G3, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_G3));
            // LS_G4 is read from bytes 1243..1246, so byteArray, and thus dataIn, must hold at
            // least 1247 bytes or BitConverter throws. Because of the 26-byte shift, those bytes
            // come from the input only when dataIn is at least 1273 bytes; otherwise they come
            // from the zero-filled tail.
            dataOffset += 4; snapShotValue_Dictionary.Add(LS_G4, new SnapShotValue(sampleTime, BitConverter.ToSingle(byteArray, dataOffset), LAST_STORED_G4));

            // Returns the same instance stored in snapShotValue_Dictionary, so changes made
            // through either reference show in both.
            return snapShotValue_Dictionary;
        }

    }
}
