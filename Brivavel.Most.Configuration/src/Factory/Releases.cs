/*
 * Converts releases between raw lists and the model, and gives each release an expected date.
 * ExpectedDate.Generate must run first: it builds the realm-to-latest-date map that Generate reads
 * through Select. Releases pass through Clone in both directions.
 */
using System;
using System.Collections.Generic;

using Release = Brivavel.Most.Configuration.Model.Raw.Configurations.Release;
using RawConfigurations = Brivavel.Most.Configuration.Model.Raw.Configurations;

namespace Brivavel.Most.Configuration.Factory
{
    public static class Releases
    {
        public static Model.Releases Generate(IEnumerable<Release> rawReleases, Dictionary<string, DateTime> expectedDates)
        {
            var releases = new Model.Releases();

            if (rawReleases != null)
            {
                foreach(var rawRelease in rawReleases)
                { 
                    // The expected date is set on the clone, not on the raw release, so this
                    // method writes nothing to the input.
                    var release = (Release)rawRelease.Clone();
                    release.ExpectedDate = ExpectedDate.Select(expectedDates , rawRelease.Realm);

                    releases.Add(rawRelease.Realm, release);
                }
            }

            return releases;
        }

        public static RawConfigurations.Releases Generate(Model.Releases releases)
        {
            var rawReleases = new RawConfigurations.Releases();

            if (releases != null)
            {
                // Only the values are read, because the realm is carried inside each release and
                // the model's keys are not needed.
                foreach (var release in releases.Values)
                {
                    rawReleases.Add((Release)release.Clone());
                }
            }

            return rawReleases;
        }

        public static class ExpectedDate
        {
            /// <summary>
            /// Keeps the latest ReleaseDate per realm across every release of every configuration.
            /// For example, realm X released on day 3 in one configuration and on day 7 in another
            /// maps to day 7.
            /// </summary>
            public static Dictionary<string, DateTime> Generate(RawConfigurations rawConfigurations)
            {
                var expectedDates = new Dictionary<string, DateTime>();

                foreach(var rawConfiguration in rawConfigurations)
                {
                    foreach(var rawRelease in rawConfiguration.Releases)
                    {
                        if (expectedDates.TryGetValue(rawRelease.Realm, out var expectedDate))
                        {
                            if (expectedDate < rawRelease.ReleaseDate)
                            {
                                expectedDates[rawRelease.Realm] = rawRelease.ReleaseDate;
                            }                                        
                        }
                        else
                        {
                            expectedDates.Add(rawRelease.Realm,
                                              rawRelease.ReleaseDate);
                        }
                    }
                }

                return expectedDates;
            }

            /// <summary>
            /// Returns the stored date while it is still ahead of UtcNow. A realm with no entry, or
            /// a date already passed, falls back to Nearest. A date exactly equal to now is kept.
            /// </summary>
            public static DateTime Select(Dictionary<string, DateTime> expectedDates, string realm)
            {
                if (!expectedDates.TryGetValue(realm, out var expectedDate))
                {
                    expectedDate = Nearest;
                }
                else
                if (DateTime.UtcNow.CompareTo(expectedDate) > 0)
                {
                    expectedDate = Nearest;
                }

                return expectedDate;
            }

            /// <summary>
            /// Recomputed on every read as one day after the current UTC time, so two reads can
            /// differ.
            /// </summary>
            public static DateTime Nearest
            {
                get
                {
                    return DateTime.UtcNow.AddDays(1);
                }
            }
        }
    }
}
