using System;
using System.Collections.Generic;
using System.IO;
using ZalraNo.Parsing;

namespace ZalraNo.Model.Event
{
    /// <summary>
    /// The report norms known to the program, by norm name. Each norm is a parameter set in the
    /// configuration text format (one "key+value" line per parameter, closed by "$"), one file per
    /// norm. The norm name is the file's C8 value, or the file name without extension when the
    /// file holds no C8.
    /// </summary>
    public class ReportNormsCollection : Dictionary<string, ParameterCollection>
    {
        public ReportNormsCollection()
        {
        }

        /// <summary>
        /// Reads every norm file of the directory (*.rpt and *.txt), replacing norms of the same
        /// name. A file that does not parse throws CalrevelParsingException naming the file.
        /// </summary>
        public void LoadFromDirectory(string directory)
        {
            List<string> files = new List<string>(Directory.GetFiles(directory, "*.rpt"));
            files.AddRange(Directory.GetFiles(directory, "*.txt"));
            files.Sort(StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                ParameterCollection norm;
                try
                {
                    using (Stream s = new FileStream(file, FileMode.Open, FileAccess.Read))
                    {
                        norm = Parser.ParseParameters(s);
                    }
                }
                catch (Exception ex)
                {
                    throw new CalrevelParsingException("Report norm file could not be read: " + file, ex);
                }
                string name = norm.ReportNormName;
                if (string.IsNullOrEmpty(name))
                    name = Path.GetFileNameWithoutExtension(file);
                this[name.Trim()] = norm;
            }
        }
    }
}
