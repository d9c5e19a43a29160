using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ZalraNo.Model.Event;

namespace IxviRio
{
    /// <summary>
    /// Test form for the category row images: a ConfigGrid over a sample configuration, read from
    /// the file beside the program, that has keys in every category, so every category row is
    /// drawn with its image.
    /// </summary>
    public class TestCategoryRowImage : Form
    {
        public const string SAMPLE_CONFIGURATION = "TestCategoryRowImage.spc";

        public TestCategoryRowImage()
        {
            Text = "TestCategoryRowImage";
            Width = 640;
            Height = 720;

            ParameterCollection configuration = ParameterTree.GetParameterValuesFromFile(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SAMPLE_CONFIGURATION));
            Controls.Add(new ConfigGrid(new List<ParameterCollection> { configuration }));
        }
    }
}
