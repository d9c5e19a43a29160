/*
 * Holds a first and last row number, which are set together by the constructor.
 */
namespace BoMetDac
{
    public class ColumnSum
    {
        /// <summary>
        /// The only constructor overwrites both -1 defaults.
        /// </summary>
        public int FIRST_ROWNO = -1;
        public int LAST_ROWNO = -1;

        public ColumnSum(int firstRowNo, int lastRowNo)
        {
            FIRST_ROWNO = firstRowNo;
            LAST_ROWNO = lastRowNo;
        }
    }
}
