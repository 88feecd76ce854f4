/*
 * Formats a value against an input mask for display. '0' takes a digit, 'L' a letter and 'C' any
 * character, a backslash makes the next mask character literal, and every other mask character is
 * literal. Each mask position adds one character, so unfilled slots show the placeholder.
 */
using System.Text;

namespace DevExpress.Maui.DataGrid.Internal {
    public static class MaskHelper {
        const char DigitSymbol = '0';
        const char LetterSymbol = 'L';
        const char AnySymbol = 'C';
        const char ShieldingSymbol = '\\';
        public static string GetDisplayText(string mask, char placeholderChar, string value) {
            var result = new StringBuilder();
            int maskIndex = 0;
            int valueIndex = 0;
            while(maskIndex < mask.Length) {
                bool isExactSymbol = false;
                if(mask[maskIndex] == ShieldingSymbol) {
                    maskIndex++;
                    isExactSymbol = true;
                }
                char maskSymbol = mask[maskIndex];
                if(!isExactSymbol)
                    isExactSymbol = maskSymbol != DigitSymbol && maskSymbol != LetterSymbol && maskSymbol != AnySymbol;
                // A one-character value never consumes literals; they are copied and the character
                // waits for the next slot.
                if(value.Length == 1 && isExactSymbol) {
                    result.Append(maskSymbol);
                    maskIndex++;
                    continue;
                }
                if(valueIndex == value.Length) {
                    result.Append(isExactSymbol ? maskSymbol : placeholderChar);
                    maskIndex++;
                    continue;
                }
                // A literal that matches the value consumes it; one that does not is copied
                // without consuming. A slot that rejects a character ends the value unless that
                // character is the placeholder, so the remaining slots get placeholders. For
                // example, mask "(000) 000" with placeholder '_' and value "12a" gives "(12_)
                // ___".
                while(valueIndex < value.Length) {
                    char valueSymbol = value[valueIndex];
                    if(Accept(maskSymbol, isExactSymbol, valueSymbol)) {
                        result.Append(valueSymbol);
                        valueIndex++;
                        maskIndex++;
                        break;
                    } else if(isExactSymbol) {
                        result.Append(maskSymbol);
                        maskIndex++;
                        break;
                    } else {
                        if(valueSymbol == placeholderChar) {
                            result.Append(valueSymbol);
                            maskIndex++;
                            valueIndex++;
                            break;
                        } else {
                            valueIndex = value.Length;
                        }
                    }
                }
            }
            return result.ToString();
        }
        /// <summary>
        /// Only 'C' reaches the final return, which accepts any character.
        /// </summary>
        static bool Accept(char maskSymbol, bool isExactSymbol, char character) {
            if(isExactSymbol)
                return maskSymbol == character;
            switch(maskSymbol) {
                case DigitSymbol: return char.IsDigit(character);
                case LetterSymbol: return char.IsLetter(character);
            }
            return true;
        }


    }
}
