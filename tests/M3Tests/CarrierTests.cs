/*
 * Tests the FedEx and UPS address validation and rating calls of the services library against a
 * local HTTP listener. The constructor takes a free port, starts the listener on it and builds the
 * URL that every request's Url points to. Dispose closes the listener. xUnit builds a new instance
 * for each fact, so each test gets its own listener. The expected codes, amounts and texts are the
 * listener's canned answers to each kind of request.
 */
using System;
using System.Linq;
using System.Net;
using System.Web.Services.Protocols;
using SelviNex.M3ServicesLib.M3FedEx;
using SelviNex.M3ServicesLib.M3UPS;
using SelviNex.Stubs;
using Xunit;
using FedExPackage = SelviNex.M3ServicesLib.M3FedEx.Package;
using UpsPackage = SelviNex.M3ServicesLib.M3UPS.Package;

namespace M3Tests
{
    /// <summary>The carrier jobs through the library's public calls, against the stand-in server.</summary>
    public class CarrierTests : IDisposable
    {
        /// <summary>
        /// Owned by this instance and closed only in Dispose.
        /// </summary>
        readonly HttpListener _server;
        readonly string _url;

        public CarrierTests()
        {
            // The URL is built from the same port the listener was started on, so requests reach
            // this test's listener on the loopback address.
            int port = Helpers.FreePort();
            _server = CarrierServer.Start(port);
            _url = "http://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            _server.Close();
        }

        /// <summary>
        /// The UPS requests below also take this FedEx Address type. The country is always US, and
        /// the company is empty unless given.
        /// </summary>
        static SelviNex.M3ServicesLib.M3FedEx.Address NewAddress(string line, string city, string state, string postal, string company = "")
        {
            var address = new SelviNex.M3ServicesLib.M3FedEx.Address { City = city, StateProvinceCode = state, PostalCode = postal, CountryCode = "US", CompanyName = company };
            address.AddressLines.Add(line);
            return address;
        }

        [Fact]
        public void FedExValidateAddressReturnsNormalisedCandidate()
        {
            // The street and city are sent in lower or mixed case and expected back upper-cased.
            // The residential status is asked for with "Y".
            var request = new M3FedExAVRequest { AccessKey = "KEY", Url = _url, CheckResidentialStatus = "Y", AddressToCheck = NewAddress("12 main st", "Atlanta", "GA", "30301") };
            M3FedExAVResponse response = new M3FedExService().ValidateAddress(request);
            Assert.Equal("SUCCESS", response.StatusDesc);
            var match = Assert.Single(response.Matches);
            Assert.Equal("12 MAIN ST", match.AddressMatched.AddressLines.Single());
            Assert.Equal("ATLANTA", match.AddressMatched.City);
            Assert.Equal("US", match.AddressMatched.CountryCode);
            Assert.Equal("RESIDENTIAL", match.ResidentialStatus);
            Assert.Equal("NORMALIZED", match.Changes.Single());
        }

        [Fact]
        public void FedExErrorReplyLeavesNoMatchesButStatusAndAlerts()
        {
            // No AddressToCheck is set, and the expected reply is an error. Even then the status
            // code, status text and alert are filled in and Matches is an empty list, not null.
            var request = new M3FedExAVRequest { AccessKey = "KEY", Url = _url };
            M3FedExAVResponse response = new M3FedExService().ValidateAddress(request);
            Assert.Equal("ERROR", response.StatusDesc);
            Assert.Equal("0", response.StatusCode);
            Assert.Empty(response.Matches);
            Assert.Equal("6003", response.Alerts.Single().Code);
        }

        [Fact]
        public void FedExGetRatesGivesListAndAccountPerService()
        {
            var request = new M3FedExRateRequest { AccessKey = "KEY", Url = _url, PackagingType = "YOUR_PACKAGING", ShipFromAddress = NewAddress("1 A St", "Atlanta", "GA", "30301"), ShipToAddress = NewAddress("2 B St", "Dallas", "TX", "75201") };
            request.Packages.Add(new FedExPackage { Weight = "10", WeightUomCode = "LB" });
            M3FedExRateResponse response = new M3FedExService().GetRates(request);
            Assert.Equal("SUCCESS", response.StatusDesc);
            // One rate is expected for each of three services. The checks below look only at
            // FEDEX_GROUND.
            Assert.Equal(3, response.Rates.Count);
            var ground = response.Rates.Single(r => r.ServiceCode == "FEDEX_GROUND");
            // (8.50 + 0.95 * 10) plus 10 % fuel; the account rate is 85 % of the list rate
            Assert.Equal("19.80", ground.MonetaryValueList);
            // The account rate is 19.80 × 0.85 = 16.83.
            Assert.Equal("16.83", ground.MonetaryValueAccount);
            Assert.Equal("USD", ground.CurrencyCode);
            // 1.80 is 10 % of the 18.00 base (8.50 + 9.50 for 10 lb). It is the same amount that
            // is included in the 19.80 list rate.
            Assert.Contains(ground.ListNVPairs, p => p.Name == "Fuel surcharge" && p.Value == "1.80");
        }

        [Fact]
        public void FedExRatesErrorLeavesRatesEmpty()
        {
            // A request with no packages and no addresses gets error alert 868, and Rates stays an
            // empty list.
            var request = new M3FedExRateRequest { AccessKey = "KEY", Url = _url, PackagingType = "YOUR_PACKAGING" };
            M3FedExRateResponse response = new M3FedExService().GetRates(request);
            Assert.Empty(response.Rates);
            Assert.Equal("ERROR", response.StatusDesc);
            Assert.Equal("868", response.Alerts.Single().Code);
        }

        [Fact]
        public void FedExRatesRejectUnknownUnit()
        {
            var request = new M3FedExRateRequest { AccessKey = "KEY", Url = _url, PackagingType = "YOUR_PACKAGING" };
            // An unknown weight unit is expected to throw ArgumentException, not to come back as
            // an error status.
            request.Packages.Add(new FedExPackage { Weight = "1", WeightUomCode = "STONE" });
            Assert.Throws<ArgumentException>(() => new M3FedExService().GetRates(request));
        }

        [Fact]
        public void UpsGetRatesGivesNegotiatedAndListRate()
        {
            // Service code "03" and the shipper number go with two 5 LBS packages of type "02".
            // Only the first package has a declared value.
            var request = new M3UpsRateRequest { AccessKey = "KEY", Url = _url, ServiceCode = "03", ShipperNumber = "A1B2C3", ShipperAddress = NewAddress("1 A St", "Atlanta", "GA", "30301"), ShipToAddress = NewAddress("2 B St", "Dallas", "TX", "75201") };
            request.Packages.Add(new UpsPackage { Weight = "5", WeightUomCode = "LBS", PackagingType = "02", DeclaredValue = "100" });
            request.Packages.Add(new UpsPackage { Weight = "5", WeightUomCode = "LBS", PackagingType = "02" });
            M3UpsRateResponse response = new M3UpsService().GetRates(request);
            Assert.Equal("1", response.StatusCode);
            var rate = Assert.Single(response.Rates);
            Assert.Equal("03", rate.ServiceCode);
            Assert.Equal("17.00", rate.MonetaryValueList);
            // The account rate is 17.00 × 0.85 = 14.45. That is the same 85 % ratio as the FedEx
            // rates.
            Assert.Equal("14.45", rate.MonetaryValueAccount);
        }

        [Fact]
        public void UpsRateFaultReachesCaller()
        {
            // Service code "99" makes the reply a SOAP fault. The test expects GetRates to throw
            // SoapException carrying the fault text, not to return a status.
            var request = new M3UpsRateRequest { AccessKey = "KEY", Url = _url, ServiceCode = "99" };
            request.Packages.Add(new UpsPackage { Weight = "1", WeightUomCode = "LBS" });
            var ex = Assert.Throws<SoapException>(() => new M3UpsService().GetRates(request));
            Assert.Contains("Invalid service code", ex.Message);
        }

        [Fact]
        public void UpsValidateAddressGivesResidentialStatusOnlyWhenAsked()
        {
            // The city, state and company go in lower case and are expected back upper-cased. The
            // ZIP+4 postal code is expected back unchanged.
            var request = new M3UpsAVRequest { AccessKey = "KEY", Url = _url, CheckResidentialStatus = "Y", AddressToCheck = NewAddress("12 main st", "atlanta", "ga", "30301-1234", "Acme") };
            M3UpsAVResponse response = new M3UpsService().ValidateAddress(request);
            var match = Assert.Single(response.Matches);
            Assert.Equal("Commercial", match.ResidentialStatus);
            Assert.Equal("30301-1234", match.AddressMatched.PostalCode);
            Assert.Equal("ATLANTA", match.AddressMatched.City);
            Assert.Equal("ACME", match.AddressMatched.CompanyName);

            // The residential check is case-sensitive. Lower-case "y" does not count as asking, so
            // ResidentialStatus comes back empty.
            request.CheckResidentialStatus = "y";
            Assert.Equal("", new M3UpsService().ValidateAddress(request).Matches.Single().ResidentialStatus);
        }
    }
}
