/*
 * Serves waiver entries as JSON over HTTP. Handler passes each request to HandleRequest, which
 * needs a version parameter and reads optional date, range, location and status parameters. It
 * queries the waiver projection either for a date range or, if no range is given, for a single
 * day. It keeps entries for the caller's location, maps each to the API shape and then filters by
 * status. Any exception, including one raised while the query is enumerated, is logged and
 * answered with a 500 status.
 */
namespace Waiver.Api
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Linq;
    using ACL.Net;
    using ACL.Sys;
    using ACL.UI.Web;
    using ACL.Units;

    using IO = System.IO;
    using Newtonsoft.Json;
    using GarreMex.Waiver.Api;
    using StandardException = ACL.Sys.StandardException;

    class Server
    {
        public static bool Handler ( HttpHandlerArgs args )
        {
            var response = HandleRequest(args.Request);

            // If no response was produced, a plain text "ok" with the current UTC time is sent
            // instead.
            if ( response is null )
                response = new HttpResponse("ok " + DateTime.UtcNow.ToLongTimeString());

            args.Response = response;

            return true;
        }

        /// <summary>
        /// Expects eight digits ordered year, month, day; malformed text throws and ends up as a
        /// 500 response. A missing value gives default(DateOnly), which callers treat as "not
        /// given".
        /// </summary>
        private static DateOnly ParseDate( string? date )
        {
            if ( date is not null )
            {
                return DateOnly.ParseExact(date, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            }

            return default;
        }

        /// <summary>
        /// Query parameter names read by HandleRequest.
        /// </summary>
        private const string VersionArgName = "version";
        private const string DateArgName = "date";
        private const string DateAfterArgName = "date_after";
        private const string DateBeforeArgName = "date_before";
        private const string OverrideLocationArgName = "override_location";
        private const string StatusArgName = "status";

        /// <summary>
        /// Matches template names case-insensitively, so several training template names collapse
        /// into WaiverType.Training. MapEntry uses GetValueOrDefault, so an unknown name gives the
        /// default WaiverType.
        /// </summary>
        private static readonly Dictionary<string, WaiverType> WaiverTypeMap = new (StringComparer.InvariantCultureIgnoreCase)
        {
            ["Tandem"] = WaiverType.Tandem,
            ["Experienced"] = WaiverType.Experienced,
            ["Ausbildung"] = WaiverType.Training,
            ["AFF"] = WaiverType.Training,
            ["STP"] = WaiverType.Training,
            ["Fun"] = WaiverType.FunJump,
            ["Pro"] = WaiverType.StaffJump,
        };

        /// <summary>
        /// Keys are the model enum member names matched case-insensitively; a gender outside these
        /// three becomes the default Gender.
        /// </summary>
        private static readonly Dictionary<string, Gender> GenderMap = new (StringComparer.InvariantCultureIgnoreCase)
        {
            [nameof(Waiver.Model.Gender.Male)] = Gender.Male,
            [nameof(Waiver.Model.Gender.Female)] = Gender.Female,
            [nameof(Waiver.Model.Gender.Other)] = Gender.Other,
        };

        private static HttpResponse? HandleRequest( ProtocolRequest req )
        {
            var request = (HttpRequest)req;

            try
            {
                _ = request.Parameters;

                // A request without a version parameter is rejected through the catch block below
                // with a 500.
                if( request[VersionArgName] is null )
                    throw new Exception("unauthorized call");

                var date = ParseDate(request[DateArgName]);
                var after = ParseDate(request[DateAfterArgName]);
                var before = ParseDate(request[DateBeforeArgName]);
                var overrideLocation = request[OverrideLocationArgName];

                var statusArg = request[StatusArgName];
                WaiverStatus? status = null;

                // Missing or unparsable status text leaves status null, which disables status
                // filtering.
                if ( Enum.TryParse<WaiverStatus>(statusArg, out var parsedStatus) )
                    status = parsedStatus;

                // A null or empty location disables the location filter below.
                var location = Waiver.UI.FormModule.GetLocationFromArgs(request.RealHostName, overrideLocation);

                // The range query wins when either bound is set; otherwise it returns null and the
                // day query runs. Status is compared after MapEntry because the filter uses the
                // API status.
                return new (
                        JsonConvert.SerializeObject(new Message<WaiverEntry<Guid>[]>(((GetEntriesForRange(after, before) ?? GetEntriesForDay(date))
                            .Where(w => w.Location == location || string.IsNullOrEmpty(location))
                            .Select(MapEntry)
                            .Where(w => status is null || w.Status == status)).ToArray()))
                        ) { ContentType = "application/json" };
            }
            catch ( Exception e )
            {
                Trace.WriteLine("error handling request " + request.FullRequestLine + ": " + e.Message);

                return new () { Status = "HTTP/1.1 500 Internal Server Error\r\n" };
            }
        }

        /// <summary>
        /// A missing date means today. Day D becomes the exclusive window D-1 to D+1, so only
        /// entries dated D match.
        /// </summary>
        private static IEnumerable<Waiver.BC.WaiverProjection.WaiverEntry> GetEntriesForDay ( DateOnly date )
        {
            if( date == default )
                date = DateOnly.FromDateTime(Time.Now.Date);

            return GetEntriesForRange(date.AddDays(-1), date.AddDays(1)) ?? [];
        }

        /// <summary>
        /// Returns null when both bounds are unset so the caller can fall back to a day query.
        /// Bounds are exclusive, and an unset before leaves the window open-ended.
        /// </summary>
        private static IEnumerable<Waiver.BC.WaiverProjection.WaiverEntry>? GetEntriesForRange ( DateOnly after, DateOnly before )
        {
            if ( after == default && before == default )
                return null;

            return ACL.ES.Projection<Waiver.BC.WaiverProjection>.Instance.Where((Waiver.BC.WaiverProjection.WaiverEntry w) =>
            {
                // A date counts only if it lies strictly after `after` and strictly before
                // `before`. A timestamp at DateOnly.MinValue therefore never passes.
                bool Changed ( DateOnly date )
                {
                    return date > after && (before == default || date < before);
                }

                var created = DateOnly.FromDateTime(w.Created.Date);
                var modified = DateOnly.FromDateTime(w.LastDocumentChange.Date);
                var printed = DateOnly.FromDateTime(w.Printed.Date);
                var signed = DateOnly.FromDateTime(w.Signed.Date);

                // An entry is included if its creation, last change, print or sign date falls
                // inside the window.
                return Changed(created) || Changed(modified) || Changed(printed) || Changed(signed);
            });
        }

        /// <summary>
        /// Null template name or gender maps to the default value. Bank holder, IBAN and BIC are
        /// grouped into one value.
        /// </summary>
        private static WaiverEntry<Guid> MapEntry ( Waiver.BC.WaiverProjection.WaiverEntry e ) => new (
            e.WaiverID.ID,
            e.TemplateName is null ? default : WaiverTypeMap.GetValueOrDefault(e.TemplateName),
            e.Created,
            GetWaiverStatus(e.Status),
            e.Printed,
            e.Signed,
            e.Deleted,
            e.ReservationDate,
            e.FirstName,
            e.LastName,
            WeightFromMeasure(e.Weight),
            HeightFromMeasure(e.Height),
            e.Gender is null ? default : GenderMap.GetValueOrDefault(e.Gender),
            e.DateOfBirth,
            e.StreetAddress,
            e.City,
            e.State,
            e.ZipCode,
            e.Country,
            e.HomePhonenumber,
            e.WorkPhonenumber,
            e.EMail,
            e.EmergencyPerson,
            e.EmergencyPhonenumber,
            false,
            false,
            false,
            false,
            false,
            e.ReferralSource,
            new (e.BankAccountHolder, e.BankAccountIBAN, e.BankAccountBIC)
        );

        /// <summary>
        /// Maps model status to API status by name; any other value throws and fails the whole
        /// request.
        /// </summary>
        private static WaiverStatus GetWaiverStatus ( Waiver.Model.WaiverStatus status )
        {
            return status switch
            {
                Waiver.Model.WaiverStatus.New => WaiverStatus.New,
                Waiver.Model.WaiverStatus.Deleted => WaiverStatus.Deleted,
                Waiver.Model.WaiverStatus.Printed => WaiverStatus.Printed,
                Waiver.Model.WaiverStatus.Signed => WaiverStatus.Signed,
                _ => throw new Exception($"unknown waiver state {status}"),
            };
        }

        /// <summary>
        /// A zero value means no weight. Only the kilogram and pound units convert; any other unit
        /// gives default(Weight).
        /// </summary>
        private static Weight WeightFromMeasure ( Waiver.Model.Measure measure ) => measure.Value == 0 ? default
            : (measure.Unit switch
            {
                Waiver.Model.Measure.UnitKg => new Weight(measure.Value, WeightUnit.Kilogram),
                Waiver.Model.Measure.UnitLb => new Weight(measure.Value, WeightUnit.LibraCarat),
                _ => default(Weight),
            });

        /// <summary>
        /// Centimeters are divided by 100, so 180 becomes 1.80, the same meter scale the inch
        /// branch converts to. Unknown units give default(Height).
        /// </summary>
        private static Height HeightFromMeasure ( Waiver.Model.Measure measure ) => measure.Value == 0 ? default
            : (measure.Unit switch
            {
                Waiver.Model.Measure.UnitCm => new Height((decimal)measure.Value / 100),
                Waiver.Model.Measure.UnitIn => (new Height(measure.Value, HeightUnit.InnerInch)).ConvertUnit(HeightUnit.Meter),
                _ => default(Height)
            });
    }
}
