/*
 * Passes each value from 1 to 999 through the seconds-to-minutes conversion, then passes that
 * result back through the minutes-to-seconds one, both with "B8".
 */
using System;
using SC_Controller.Utilities;
namespace SC_Controller {
    public class Tests {

        internal void TestConvertMinutesSeconds() {
            for (int i = 1; i < 1000; i++) {

                Double result1 = Utilities.Utilities.ConvertSecondsToMinutesIfNeeded(i, "B8");
                Utilities.Utilities.ConvertMinutesToSecondsIfNeeded(result1, "B8");
            }   
        }
    }

}
