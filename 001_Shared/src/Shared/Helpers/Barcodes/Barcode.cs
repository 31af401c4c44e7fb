/*
 * Converts an eight-character UPC-E barcode with a leading 0 into its twelve-digit UPC-A form.
 * IsUPCE0 tests for that shape. ExpandUPCE0 rebuilds the manufacturer and product digits from the
 * six data digits, then appends a check digit from CalcCheckDigit.
 */
using System;

namespace Shared.Helpers.Barcodes
{
    public class Barcode
    {
        /// <summary>
        /// Only the length and the leading '0' are checked; the other characters are not inspected.
        /// </summary>
        public static Boolean IsUPCE0(String value)
        {            
            if (value.Length == 8 && value.StartsWith("0"))
            {
                return true;
            }

            return false;
        }

        public static String ExpandUPCE0(String value)
        {
            // Keeps the six data digits between the leading 0 and the final check digit. The
            // input's own check digit is dropped and recalculated below, and inputs shorter than
            // seven characters throw.
            String strUPCE = value.Substring(1, 6);

            String szD1 = strUPCE.Substring(0, 1);
            String szD2 = strUPCE.Substring(1, 1);
            String szD3 = strUPCE.Substring(2, 1);
            String szD4 = strUPCE.Substring(3, 1);
            String szD5 = strUPCE.Substring(4, 1);
            String szD6 = strUPCE.Substring(5, 1);

            String szMArea = "";
            String szSArea = "";
            // The sixth data digit selects the layout. For example, "123456" falls to the last
            // branch: manufacturer 12345 and product 00006, giving 01234500006 before the check
            // digit.
            if (szD6 == "0")
            {
                szMArea = szD1 + szD2 + szD6 + "00";
                szSArea = "00" + szD3 + szD4 + szD5;
            }
            else if (szD6 == "1")
            {
                szMArea = szD1 + szD2 + szD6 + "00";
                szSArea = "00" + szD3 + szD4 + szD5;
            }
            else if (szD6 == "2")
            {
                szMArea = szD1 + szD2 + szD6 + "00";
                szSArea = "00" + szD3 + szD4 + szD5;
            }
            else if (szD6 == "3")
            {
                szMArea = szD1 + szD2 + szD3 + "00";
                szSArea = "000" + szD4 + szD5;
            }
            else if (szD6 == "4")
            {
                szMArea = szD1 + szD2 + szD3 + szD4 + "0";
                szSArea = "0000" + szD5;
            }
            else
            {
                szMArea = szD1 + szD2 + szD3 + szD4 + szD5;
                szSArea = "0000" + szD6;
            }

            String strUPCethirteen = "0" + szMArea + szSArea;
            String strCheckDigit = CalcCheckDigit(strUPCethirteen);

            String strUPCA = strUPCethirteen + strCheckDigit;

            return strUPCA;
        }

        private static String CalcCheckDigit(String strMsg)
        {
            int intSum = 0;

            // Weights 7 and 9 are congruent to -3 and -1 modulo 10, so sum % 10 equals the
            // standard UPC-A check digit. For 01234500006, the odd positions give 12 × 7 = 84 and
            // the even positions 9 × 9 = 81, a total of 165, so the check digit is 5.
            for (int intOddEvenLoopCtr = 1; intOddEvenLoopCtr <= 11; intOddEvenLoopCtr++)
            {
                String strDigit = strMsg.Substring(intOddEvenLoopCtr - 1, 1);

                if (isOdd(intOddEvenLoopCtr))
                {
                    intSum = intSum + Convert.ToInt32(strDigit) * (7);
                }
                else
                {
                    intSum = intSum + Convert.ToInt32(strDigit) * (9);
                }
            }

            // Adding 48 turns 0–9 into the character codes of '0'–'9'.
            intSum = intSum % 10 + 48;

            char chkDigit = (char)(intSum);
            return chkDigit.ToString();

        } // End of method CalcCheckDigit

        private static Boolean isEven(int y) { if (y % 2 != 1) return true; else return false; }
        private static Boolean isOdd(int y) { return !isEven(y); }
    }
}
