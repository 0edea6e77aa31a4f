using System;

namespace fs_tracker_neo
{
    /// <summary>Simulator paketinden okunan yüklü uçak kaydı.</summary>
    internal sealed class InstalledAircraft
    {
        public string   Name;         // kısa ad: "737 MAX 8"
        public string   Icao;
        public string   Publisher;
        public string   Sim;          // "MSFS" | "X-Plane 12" | "X-Plane 11" | "X-Plane 10"
        public string   Source;       // dosyadan okunan kimlik (debug için)
        public int      Liveries;
        public string   Package;      // kullanıcının gördüğü ad: "ToLiss / A320neo"
        public bool     NameFromIcao; // Name ICAO'dan türetildi mi
        public string   Folder;
        /// <summary>
        /// Nav may be null, so callers must check it before calling IsExpired.
        /// </summary>
        public NavCycle Nav;          // null = navigasyon verisi yok
    }

    /// <summary>Navigasyon verisi döngüsü: cycle/revision/tarihler.</summary>
    internal sealed class NavCycle
    {
        public string    Cycle;     // "2605" — gösterim
        public string    Revision;  // "2605.14"
        public DateTime? ValidFrom;
        public DateTime? ValidTo;   // null = bitiş tarihi yok
        public string    Provider;
        public string    Origin;    // okunduğu dosya — debug için

        /// <summary>Bitiş tarihi bugünden önceyse süresi dolmuştur; başlangıç tarihine bakılmaz.</summary>
        public bool IsExpired(DateTime today)
        {
            // Only the date parts are compared, so a cycle whose ValidTo is today is still valid.
            // A null ValidTo never expires.
            return ValidTo.HasValue && ValidTo.Value.Date < today.Date;
        }
    }
}
