// Stand-in for the carriers' web servers (FedEx address validation and rates, UPS rates and
// address validation). It is not the carriers' service: a small SOAP server on a loopback port
// that answers from the request. The address to check comes back upper-cased as the candidate,
// with a residential status when asked; rates are computed from the package weights, one rate
// per service, as list and account amounts. A request it cannot read, or one without an access
// key, gets a SOAP fault.
// Start: mono CarrierServer.exe <port>
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SelviNex.Stubs
{
    public static class CarrierServer
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace FedExAV = "http://fedex.com/ws/addressvalidation/v2";
        static readonly XNamespace FedExRate = "http://fedex.com/ws/rate/v9";
        static readonly XNamespace UpsCommon = "http://www.ups.com/XMLSchema/XOLTWS/Common/v1.0";
        static readonly XNamespace UpsRate = "http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1";
        static readonly XNamespace UpsXav = "http://www.ups.com/XMLSchema/XOLTWS/xav/v1.0";

        // service code, name, base charge and charge per pound
        static readonly object[][] FedExServices = {
            new object[] { "FEDEX_GROUND", "", 8.50m, 0.95m },
            new object[] { "FEDEX_2_DAY", "", 18.00m, 2.10m },
            new object[] { "STANDARD_OVERNIGHT", "", 32.00m, 3.40m } };
        static readonly object[][] UpsServices = {
            new object[] { "01", "Next Day Air", 30.00m, 3.20m },
            new object[] { "02", "2nd Day Air", 17.00m, 2.00m },
            new object[] { "03", "Ground", 8.00m, 0.90m } };

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8899;
            Start(port);
            Console.WriteLine("CarrierServer listening on http://127.0.0.1:{0}/", port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts answering on http://127.0.0.1:port/; Stop the listener to end.</summary>
        public static HttpListener Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
            return listener;
        }

        static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string reply;
                try
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    reply = Envelope(Answer(XDocument.Parse(body).Descendants(Soap + "Body").First().Elements().First()));
                    context.Response.StatusCode = 200;
                }
                catch (Exception ex)
                {
                    reply = Envelope(new XElement(Soap + "Fault",
                        new XElement("faultcode", "soap:Client"),
                        new XElement("faultstring", ex.Message),
                        new XElement("detail", new XElement("Errors", new XElement("ErrorDetail",
                            new XElement("Severity", "Hard"), new XElement("Description", ex.Message))))));
                    context.Response.StatusCode = 500;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static string Envelope(XElement content)
        {
            return new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Body", content))).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Only presence is checked here: any non-empty Key or AccessLicenseNumber element anywhere
        /// in the envelope passes, and user names and passwords are never compared. The carriers
        /// reject credentials they do not recognise.
        /// </summary>
        static XElement Answer(XElement request)
        {
            // FedEx carries the key in the body, UPS in the UPSSecurity header.
            if (Value(request.Document.Root, "Key") == "" && Value(request.Document.Root, "AccessLicenseNumber") == "")
            {
                throw new InvalidOperationException("Authentication failed: no access key");
            }
            if (request.Name == FedExAV + "AddressValidationRequest") return FedExValidate(request);
            if (request.Name == FedExRate + "RateRequest") return FedExRates(request);
            if (request.Name == UpsRate + "RateRequest") return UpsRates(request);
            if (request.Name == UpsXav + "XAVRequest") return UpsValidate(request);
            throw new InvalidOperationException("Unknown operation: " + request.Name);
        }

        static string Value(XElement parent, string localName)
        {
            XElement e = parent == null ? null : parent.Descendants().FirstOrDefault(d => d.Name.LocalName == localName);
            return e == null ? "" : e.Value;
        }

        static XElement[] All(XElement parent, string localName)
        {
            return parent.Descendants().Where(d => d.Name.LocalName == localName).ToArray();
        }

        static string Amount(decimal value)
        {
            return Math.Round(value, 2).ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>Total weight in pounds; kilograms are converted.</summary>
        static decimal PoundsOf(XElement[] weights, Func<XElement, string> units)
        {
            decimal total = 0;
            foreach (XElement weight in weights)
            {
                decimal value = decimal.Parse(Value(weight, "Value") + Value(weight, "Weight"), CultureInfo.InvariantCulture);
                total += units(weight).ToUpperInvariant().StartsWith("K") ? value * 2.20462m : value;
            }
            return total;
        }

        static XElement FedExNotification(XNamespace ns, string severity, string code, string message)
        {
            return new XElement(ns + "Notifications", new XElement(ns + "Severity", severity),
                new XElement(ns + "Code", code), new XElement(ns + "Message", message));
        }

        static XElement FedExValidate(XElement request)
        {
            XNamespace ns = FedExAV;
            XElement toValidate = All(request, "AddressesToValidate").FirstOrDefault();
            XElement address = toValidate == null ? null : toValidate.Element(ns + "Address");
            if (address == null || !address.Elements(ns + "StreetLines").Any())
            {
                return new XElement(ns + "AddressValidationReply", new XElement(ns + "HighestSeverity", "ERROR"),
                    FedExNotification(ns, "ERROR", "6003", "Address to validate has no street lines"));
            }
            var candidate = new XElement(ns + "Address", address.Elements().Select(e => new XElement(ns + e.Name.LocalName, e.Value.Trim().ToUpperInvariant())));
            bool changed = address.Elements().Any(e => e.Value != e.Value.Trim().ToUpperInvariant());
            var detail = new XElement(ns + "ProposedAddressDetails",
                new XElement(ns + "Score", changed ? "90" : "100"),
                new XElement(ns + "Changes", changed ? "NORMALIZED" : "NO_CHANGES"));
            if (Value(request, "CheckResidentialStatus") == "true")
            {
                // Residential status here depends only on whether a company name was sent, not on
                // FedEx's address data.
                detail.Add(new XElement(ns + "ResidentialStatus", Value(toValidate, "CompanyName") == "" ? "RESIDENTIAL" : "BUSINESS"));
            }
            detail.Add(new XElement(ns + "CompanyName", Value(toValidate, "CompanyName").ToUpperInvariant()), candidate);
            return new XElement(ns + "AddressValidationReply", new XElement(ns + "HighestSeverity", "SUCCESS"),
                FedExNotification(ns, "SUCCESS", "0000", "Success"),
                new XElement(ns + "AddressResults", detail));
        }

        static XElement FedExRates(XElement request)
        {
            XNamespace ns = FedExRate;
            XElement[] weights = All(request, "RequestedPackageLineItems").Select(p => p.Element(ns + "Weight")).ToArray();
            if (weights.Length == 0 || weights.Any(w => w == null))
            {
                return new XElement(ns + "RateReply", new XElement(ns + "HighestSeverity", "ERROR"),
                    FedExNotification(ns, "ERROR", "868", "Package weight is required"));
            }
            decimal pounds = PoundsOf(weights, w => Value(w, "Units"));
            var reply = new XElement(ns + "RateReply", new XElement(ns + "HighestSeverity", "SUCCESS"),
                FedExNotification(ns, "SUCCESS", "0", "Request was successfully processed."));
            foreach (object[] service in FedExServices)
            {
                // Every service is priced as a fixed base plus a fixed charge per pound, and the
                // account rate is always 85% of list. For 10 lb of FEDEX_GROUND that is 8.50 +
                // 9.50 = 18.00 list and 15.30 account. The carriers price from zone and weight
                // tables instead.
                decimal list = (decimal)service[2] + (decimal)service[3] * pounds;
                var detail = new XElement(ns + "RateReplyDetails", new XElement(ns + "ServiceType", service[0]));
                foreach (var rate in new[] { Tuple.Create("PAYOR_ACCOUNT_PACKAGE", list * 0.85m), Tuple.Create("PAYOR_LIST_PACKAGE", list) })
                {
                    // Fuel is a flat 10% of the base here, so an 18.00 base nets 19.80, always in
                    // USD. The carriers' fuel percentage changes over time.
                    decimal fuel = rate.Item2 * 0.1m;
                    detail.Add(new XElement(ns + "RatedShipmentDetails", new XElement(ns + "ShipmentRateDetail",
                        new XElement(ns + "RateType", rate.Item1),
                        new XElement(ns + "FuelSurchargePercent", "10"),
                        new XElement(ns + "TotalBillingWeight", new XElement(ns + "Units", "LB"), new XElement(ns + "Value", Amount(pounds))),
                        Money(ns, "TotalBaseCharge", rate.Item2),
                        Money(ns, "TotalSurcharges", fuel),
                        Money(ns, "TotalNetCharge", rate.Item2 + fuel),
                        new XElement(ns + "Surcharges", new XElement(ns + "Description", "Fuel"), Money(ns, "Amount", fuel)))));
                }
                reply.Add(detail);
            }
            return reply;
        }

        static XElement Money(XNamespace ns, string name, decimal amount)
        {
            return new XElement(ns + name, new XElement(ns + "Currency", "USD"), new XElement(ns + "Amount", Amount(amount)));
        }

        static XElement UpsResponse()
        {
            return new XElement(UpsCommon + "Response", new XElement(UpsCommon + "ResponseStatus",
                new XElement(UpsCommon + "Code", "1"), new XElement(UpsCommon + "Description", "Success")));
        }

        static XElement UpsCharges(string name, decimal amount)
        {
            return new XElement(UpsRate + name, new XElement(UpsRate + "CurrencyCode", "USD"), new XElement(UpsRate + "MonetaryValue", Amount(amount)));
        }

        static XElement UpsRates(XElement request)
        {
            XElement[] weights = All(request, "PackageWeight");
            if (weights.Length == 0)
            {
                throw new InvalidOperationException("Missing or invalid package weight");
            }
            decimal pounds = PoundsOf(weights, w => Value(w.Element(UpsRate + "UnitOfMeasurement"), "Code"));
            bool shop = Value(request, "RequestOption").Equals("Shop", StringComparison.OrdinalIgnoreCase);
            string serviceCode = Value(request.Descendants(UpsRate + "Service").FirstOrDefault(), "Code");
            object[][] services = UpsServices.Where(s => shop || (string)s[0] == serviceCode).ToArray();
            if (services.Length == 0)
            {
                throw new InvalidOperationException("Invalid service code: " + serviceCode);
            }
            // Negotiated rates here need only both elements to be non-empty. Any shipper number
            // then gets 85% of list rather than rates tied to that account.
            bool negotiated = Value(request, "NegotiatedRatesIndicator") != "" && Value(request, "ShipperNumber") != "";
            var response = new XElement(UpsRate + "RateResponse", UpsResponse());
            foreach (object[] service in services)
            {
                decimal list = (decimal)service[2] + (decimal)service[3] * pounds;
                var rated = new XElement(UpsRate + "RatedShipment",
                    new XElement(UpsRate + "Service", new XElement(UpsRate + "Code", service[0]), new XElement(UpsRate + "Description", service[1])),
                    UpsCharges("TotalCharges", list));
                if (negotiated)
                {
                    rated.Add(new XElement(UpsRate + "NegotiatedRateCharges", UpsCharges("TotalCharge", list * 0.85m)));
                }
                response.Add(rated);
            }
            return response;
        }

        static XElement UpsValidate(XElement request)
        {
            XElement address = request.Element(UpsXav + "AddressKeyFormat");
            if (address == null || !address.Elements(UpsXav + "AddressLine").Any())
            {
                throw new InvalidOperationException("Missing address line");
            }
            string postal = Value(address, "PostcodePrimaryLow").Trim();
            int dash = postal.IndexOf('-');
            var candidate = new XElement(UpsXav + "Candidate");
            if (Value(request, "RequestOption") == "3")
            {
                // Classification here is Commercial exactly when a consignee name was sent. The
                // UPS service classifies from its own data and can also answer code 0,
                // unclassified.
                bool business = Value(address, "ConsigneeName") != "";
                candidate.Add(new XElement(UpsXav + "AddressClassification",
                    new XElement(UpsXav + "Code", business ? "1" : "2"),
                    new XElement(UpsXav + "Description", business ? "Commercial" : "Residential")));
            }
            candidate.Add(new XElement(UpsXav + "AddressKeyFormat",
                address.Elements().Where(e => e.Name.LocalName != "PostcodePrimaryLow")
                    .Select(e => new XElement(e.Name, e.Value.Trim().ToUpperInvariant())),
                new XElement(UpsXav + "PostcodePrimaryLow", dash < 0 ? postal : postal.Substring(0, dash)),
                new XElement(UpsXav + "PostcodeExtendedLow", dash < 0 ? "" : postal.Substring(dash + 1))));
            // The reply always holds exactly one candidate and none of the ValidAddressIndicator,
            // AmbiguousAddressIndicator or NoCandidatesIndicator elements. UPS returns one of
            // those indicators and can return no candidates or several.
            return new XElement(UpsXav + "XAVResponse", UpsResponse(), candidate);
        }
    }
}
