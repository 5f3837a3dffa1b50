/*
 * Accepts only the digits 0 to 9, advancing pos by one; any other character yields char 0 and
 * leaves pos unchanged.
 */
using System;

namespace TMPro
{
    [Serializable]
    public class TMP_DigitValidator:TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                pos += 1;
                return ch;
            }
            return (char) 0;
          
        }

    
    }
}
