using System.Globalization;

namespace fs_tracker_neo
{
    /// <summary>Bir girdi olayi. Deger ya sayi ya da metin olarak tasinir.</summary>
    internal sealed class InputEvent
    {
        public ulong  Hash;
        public string Name;
        public bool   IsString;
        /// <summary>Deger geldi mi — Sayi olayinda geri bildirim yoksa yanlis 0 donmek istemiyoruz.</summary>
        public bool   HasValue;
        public double Value;
        public string TextValue;

        public string TypeLabel { get { return IsString ? "metin" : "sayı"; } }
        public string FormattedValue
        {
            get
            {
                // Without HasValue a number event with no feedback would wrongly show 0.
                if (!HasValue) return "—";
                if (IsString) return string.IsNullOrEmpty(TextValue) ? "—" : TextValue;
                // At most four decimals, trailing zeros dropped: 3.14159 gives "3.1416", 2.0 gives
                // "2". The separator follows the current culture.
                return Value.ToString("0.####", CultureInfo.CurrentCulture);
            }
        }
    }
}
