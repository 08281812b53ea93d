/*
 * Plain mutable holders for a user's general preferences: string codes for country, time zone,
 * language and date format, plus a nested object for usage-tracking ids and consent. Nothing here
 * checks or normalises the strings, so callers own their format.
 */
using System.ComponentModel.DataAnnotations;

namespace CalleTro.Settings.Domain.Models
{
    public class GeneralSettings
    {
        /// <summary>
        /// Defines the Country Code that is set in the cabinet (if any).
        /// This value is used to provide localized defaults, and to make sure
        /// that during pairing the selected country is enlisted.
        /// </summary>
        public string CountryCode { get; set; } = default!;

        /// <summary>
        /// Defines the time zone preference, e.g. when showing time or 
        /// date/time based information
        /// </summary>
        public string TimeZoneId { get; set; } = default!;

        /// <summary>
        /// Defines the preferred language for the current user.
        /// </summary>
        public string LanguageCode { get; set; } = default!;

        /// <summary>
        /// Defines the preferred date format for the current user.
        /// </summary>
        public string DateFormat { get; set; } = default!;

        /// <summary>
        /// The default! marker only quiets null warnings; the property still starts as null and
        /// must be assigned before its members are read.
        /// </summary>
        public MatomoSettings MatomoSettings { get; set; } = default!;

    }
    /// <summary>
    /// Every property is nullable and starts as null, so each id and consent answer stays unset
    /// until assigned.
    /// </summary>
    public class MatomoSettings
    {
        public Guid? MatomoUserId { get; set; } = default!;
        public Guid? SessionId { get; set; } = default!;
        public bool? IsTrackingConfirmed { get; set; } = default!;
        public bool? TrackingPreference { get; set; } = default!;
    }
}
