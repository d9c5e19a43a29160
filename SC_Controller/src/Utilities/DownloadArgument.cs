/*
 * Carries the values for one download: a start and a stop time, a file path, and whether to open
 * the file once it completes. The properties store whatever they are given, so a Stop before Start
 * or a null path is accepted.
 */
using System;

namespace SC_Controller.Utilities {
    public class DownloadArgument {
        private DateTime start, stop;
        private String filePath;
        private bool openFileOnCompletedDownload;

        public DateTime Start
        {
            get { return start; }
            set { start = value; }
        }
        public DateTime Stop
        {
            get { return stop; }
            set { stop = value; }
        }
        public String FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }
        public bool OpenFileOnCompletedDownload
        {
            get { return this.openFileOnCompletedDownload; }
            set { this.openFileOnCompletedDownload = value; }
        }
    }
}
