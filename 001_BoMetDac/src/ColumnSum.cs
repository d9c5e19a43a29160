namespace BoMetDac
{
    public class ColumnSum
    {
        /// <summary>
        /// The constructor arguments are not stored; both fields stay -1.
        /// </summary>
        public int FIRST_ROWNO = -1;
        public int LAST_ROWNO = -1;

        public ColumnSum(int firstRowNo, int lastRowNo)
        {
        }
    }
}
