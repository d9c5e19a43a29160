/*
 * Builds and saves ClosedXML workbooks from lists of object arrays, with one array per sheet row,
 * and reads the first worksheet of a file back into such a list. Every writer goes through
 * WriteRow, which places values from column A rightwards and advances a 1-based row counter passed
 * by ref. Callers can therefore chain WriteFirstRows and WriteRows on the returned index.
 * WriteTestValues puts a month of sample hourly values under a five-row header, colours Sunday
 * rows red and saves the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ClosedXML.Excel;

using DomainEntities;
using DaMetDac;
using ZalraNo.Model;

namespace BoMetDac
{
    public static class BoExcel
    {
        public static XLWorkbook CreateWorkBook()
        {
            return new XLWorkbook();
        }

        public static IXLWorksheet CreateWorkSheet(XLWorkbook wb, string sheetName)
        {
            // Excel sheet names hold at most 31 characters, so a longer name keeps only its first
            // 31; a null name throws here.
            if(sheetName.Length > 31)
            {
                sheetName = sheetName.Substring(0, 31);
            }
            return wb.Worksheets.Add(sheetName);
        }

        public static void SaveXlsxFile(string filePath, XLWorkbook wb)
        {
            wb.SaveAs(filePath);
        }

        public static int WriteFirstRows(IXLWorksheet sheet, List<object[]> firstRows)
        {
            // Rows are numbered from 1, so the first array lands in row 1 and the return value is
            // the number of rows plus one.
            return WriteRows(sheet, firstRows, 1);
        }

        // returns next row index..
        public static int WriteRows(IXLWorksheet sheet, List<object[]> valRows, int rowIndex)
        {
            // Each array fills one row, so writing three arrays from row 5 returns 8.
            foreach (object[] valRow in valRows)
            {
                WriteRow(sheet, valRow, ref rowIndex);
            }
            return rowIndex;
        }

        private static void WriteValues(List<object[]> rows, string sheetName)
        {
            XLWorkbook wb = new XLWorkbook();
            BuildWorkSheet(wb, sheetName, rows);
        }

        public static void WriteTestValues(string filePath)
        {
            List<object[]> rows = new List<object[]>();
            int year = 2013;
            int month = 9;
            LocationNode location = new LocationNode(1L);
            location.Name = "location";
            // The header adds five rows, so the first day's row is sheet row 6.
            AddHeaderMonthMPointValues(rows, year, month, location, "Testkund AB");
            List<int> highlightedRowIndices = new List<int>();
            List<int> spacedRowIndices = new List<int>();
            for(int dayOfMonth = 1; dayOfMonth <= DateTime.DaysInMonth(year, month); dayOfMonth++)
            {
                DateTime day = new DateTime(year, month, dayOfMonth);
                OneDayHourValues dayVals = new OneDayHourValues(day);
                for (int hour = 0; hour < 24; hour++)
                {
                    HourValue hVal = dayVals.HourValues[hour];
                    // The sample value encodes day and hour: day 3, hour 5 gives 3.05.
                    hVal.Value1 = dayOfMonth + hour * 0.01;
                }
                AddOneDayHourValues(rows, dayVals);
                spacedRowIndices.Add(rows.Count);
                // Sheet rows are written from row 1 in list order, so rows.Count right after
                // adding equals the sheet row of this day; DayOfWeek value 0 is Sunday.
                if((int)day.DayOfWeek == 0)
                {
                    highlightedRowIndices.Add(rows.Count);
                }
            }
            // Create a simple strings XLWorkbook
            XLWorkbook wb = new XLWorkbook();
            // Add a XLWorksheet
            IXLWorksheet sheet = BuildWorkSheet(wb, "September 2013", rows);
            // add some red
            foreach (int rowIndex in highlightedRowIndices)
            {
                // A through Y is 25 columns: the day label plus the 24 hourly values.
                IXLRange redRange = sheet.Range("A" + rowIndex + ":Y" + rowIndex);
                redRange.Style.Font.FontColor = XLColor.Red;
            }

            SaveXlsxFile(filePath, wb);
        }

        private static void AddOneDayHourValues(List<object[]> rows, OneDayHourValues dayVals)
        {
            List<object> row = new List<object>();
            // Abbreviated weekday and day number, formatted with the current culture.
            row.Add(dayVals.Day.ToString("ddd d"));
            foreach (HourValue val in dayVals.HourValues)
            {
                row.Add(val.Value1);
            }
            rows.Add(row.ToArray());
        }

        /// <summary>
        /// Adds five rows: labels, then customer, point and month, then a blank row, a unit row,
        /// and a column header of "Dag" followed by 24 hour ranges.
        /// </summary>
        private static void AddHeaderMonthMPointValues(List<object[]> rows,
            int year, int month, IMeasurementPoint mPoint, string customer)
        {
            DateTime monthTime = new DateTime(year, month, 1);
            rows.Add(new Object[] { "",
                                    "Kund:",
                                    "",
                                    "",
                                    "Anläggning:",
                                    "",
                                    "",
                                    "Månad:"});
            rows.Add(new Object[] { "",
                                    customer,
                                    "",
                                    "",
                                    mPoint.ToString(),
                                    "",
                                    "",
                                    monthTime.ToString("MMM yyyy") });
            rows.Add(new object[]{""});
            rows.Add(new object[] { 
                                    "",
                                    "Timme",
                                    "",
                                    "",
                                    "",
                                    "",
                                    "kWh" });
            List<object> rowList = new List<object>();
            rowList.Add("Dag");
            for (int ix = 0; ix < 24; ix++)
            {
                // Hour labels run from "00-01" for ix 0 to "23-24" for ix 23.
                rowList.Add(ix.ToString("d2") + "-" + 
                    (ix + 1).ToString("d2"));
            }
            rows.Add(rowList.ToArray());
        }

        private static IXLWorksheet BuildWorkSheet(XLWorkbook wb,
            string sheetName, List<Object[]> valrows)
        {
            // Unlike CreateWorkSheet, this does not shorten the name.
            IXLWorksheet ws = wb.Worksheets.Add(sheetName);
            int rowIndex = 1;
            foreach (Object[] values in valrows)
            {
                WriteRow(ws, values, ref rowIndex);
            }
            return ws;
        }

        private static void WriteRow(IXLWorksheet sheet, Object[] rowValues, ref int rowIndex)
        {
            // Column names are built from letters: after Z the prefix becomes A, then B, giving
            // A..Z, AA..AZ, BA..BZ. For example, the 27th value goes to AA1 when rowIndex is 1.
            string firstLetter = "";
            char secondLetter = 'A';
            foreach (object val in rowValues)
            {
                if (secondLetter > 'Z')
                {
                    if (firstLetter.Equals(""))
                    {
                        firstLetter = "A";
                    }
                    else if (firstLetter.Equals("A"))
                    {
                        firstLetter = "B";
                    }
                    secondLetter = 'A';
                }
                string cellName = firstLetter + secondLetter.ToString() + rowIndex;
                // A null element throws here, since GetType is called on it.
                if (val.GetType().Equals(typeof(string)))
                {
                    sheet.Cell(cellName).SetValue((string)val);
                }
                else
                {
                    sheet.Cell(cellName).Value = val;
                }
                secondLetter++;
            }
            // Moves the caller's counter to the next row through the ref parameter.
            rowIndex++;
        }

        public static List<object[]> ReadValues(string filePath)
        {
            List<object[]> rows = new List<object[]>();
            XLWorkbook wb = new XLWorkbook(filePath);
            var ws = wb.Worksheet(1);
            IXLRow row = ws.FirstRowUsed();
            // The range covers the used cells of the first used row. RowBelow keeps those columns,
            // and reading stops at the first row that is empty within them, so rows after a blank
            // row are not returned.
            for (IXLRangeRow first = row.RowUsed(false);
                !first.IsEmpty();
                first = first.RowBelow())
            {
                object[] values = ReadRow(first);
                rows.Add(values);
            }
            return rows;
        }

        private static object[] ReadRow(IXLRangeRow rangeRow)
        {
            IXLCells cells = rangeRow.Cells();
            int count = cells.Count();
            // The array is sized to the cell count of the range row, and the values keep the
            // cells' left-to-right order.
            object[] values = new object[count];
            int valuesIx = 0;
            foreach (IXLCell cell in cells)
            {
                object cv = cell.Value;
                values[valuesIx++] = cv;
            }
            return values;
        }
    }
}
