/*
 * Turns this library's own rate and address-validation request objects into calls on the UPS SOAP
 * proxies, and maps each reply back into the matching response object. Both public methods follow
 * the same order: create a proxy pointed at the request's Url, attach a UPSSecurity header built
 * from the access key, user name and password, build the UPS request, make one blocking call, then
 * copy status, alerts and results. The class keeps no fields, so calls share no state. Each call
 * builds its own proxy and header. Addresses use the Address type from the M3FedEx namespace
 * through the using alias, so both carriers share one address shape.
 */
using System.Collections.Generic;
using SelviNex.M3ServicesLib.UpsXAVService;
using System.Xml.Serialization;
using SelviNex.M3ServicesLib.UpsOnlineTools;
using Address = SelviNex.M3ServicesLib.M3FedEx.Address;

namespace SelviNex.M3ServicesLib.M3UPS
{
    public class M3UpsService
    {
        /// <summary>
        /// Get UPS Rates
        /// </summary>
        /// <param name="m3Request"></param>
        /// <returns></returns>
        public M3UpsRateResponse GetRates(M3UpsRateRequest m3Request)
        {
            // The Url comes straight from the request, so the caller picks the server the rate
            // call goes to.
            SelviNex.M3ServicesLib.UpsOnlineTools.RateService rateService = new RateService();
            rateService.Url = m3Request.Url;

            //set up security header
            SelviNex.M3ServicesLib.UpsOnlineTools.UPSSecurity securityHeader = new SelviNex.M3ServicesLib.UpsOnlineTools.UPSSecurity();
            // The security header must be set on the proxy before ProcessRate is called. It
            // carries the access license number and a username/password token taken from the
            // request.
            SelviNex.M3ServicesLib.UpsOnlineTools.UPSSecurityServiceAccessToken serviceAccessToken = new SelviNex.M3ServicesLib.UpsOnlineTools.UPSSecurityServiceAccessToken();
            serviceAccessToken.AccessLicenseNumber = m3Request.AccessKey;
            securityHeader.ServiceAccessToken = serviceAccessToken;
            SelviNex.M3ServicesLib.UpsOnlineTools.UPSSecurityUsernameToken securityUserNameToken;
            securityUserNameToken = new SelviNex.M3ServicesLib.UpsOnlineTools.UPSSecurityUsernameToken();
            securityUserNameToken.Username = m3Request.UserName;
            securityUserNameToken.Password = m3Request.Password;
            securityHeader.UsernameToken = securityUserNameToken;
            rateService.UPSSecurityValue = securityHeader;

            SelviNex.M3ServicesLib.UpsOnlineTools.RateRequest rateRequest = new RateRequest();
            SelviNex.M3ServicesLib.UpsOnlineTools.RequestType request = new SelviNex.M3ServicesLib.UpsOnlineTools.RequestType();
            // The one request option sent is the caller's RequestType string, passed through
            // unchanged in a one-element array.
            string[] requestOption = { m3Request.RequestType };
            request.RequestOption = requestOption;
            rateRequest.Request = request;
            SelviNex.M3ServicesLib.UpsOnlineTools.ShipmentType shipment = new ShipmentType();
            shipment.ShipmentRatingOptions = new ShipmentRatingOptionsType();
            // Setting the negotiated-rates indicator is what lets the loop further down read
            // NegotiatedRateCharges into MonetaryValueAccount.
            shipment.ShipmentRatingOptions.NegotiatedRatesIndicator = "1";

            SelviNex.M3ServicesLib.UpsOnlineTools.ShipperType shipper = new ShipperType();
            shipper.ShipperNumber = m3Request.ShipperNumber;
            // Only address lines, city, postal code, state and country are copied. CompanyName and
            // Residential from the Address object are not sent for the shipper, ship-from or
            // ship-to address.
            SelviNex.M3ServicesLib.UpsOnlineTools.AddressType address = new SelviNex.M3ServicesLib.UpsOnlineTools.AddressType();
            address.AddressLine = m3Request.ShipperAddress.AddressLines.ToArray();
            address.City = m3Request.ShipperAddress.City;
            address.PostalCode = m3Request.ShipperAddress.PostalCode;
            address.StateProvinceCode = m3Request.ShipperAddress.StateProvinceCode;
            address.CountryCode = m3Request.ShipperAddress.CountryCode;
            shipper.Address = address;
            shipment.Shipper = shipper;

            SelviNex.M3ServicesLib.UpsOnlineTools.ShipFromType shipFrom = new ShipFromType();
            SelviNex.M3ServicesLib.UpsOnlineTools.AddressType addressF = new SelviNex.M3ServicesLib.UpsOnlineTools.AddressType();
            addressF.AddressLine = m3Request.ShipFromAddress.AddressLines.ToArray();
            addressF.City = m3Request.ShipFromAddress.City;
            addressF.PostalCode = m3Request.ShipFromAddress.PostalCode;
            addressF.StateProvinceCode = m3Request.ShipFromAddress.StateProvinceCode;
            addressF.CountryCode = m3Request.ShipFromAddress.CountryCode;
            shipFrom.Address = addressF;
            shipment.ShipFrom = shipFrom;

            SelviNex.M3ServicesLib.UpsOnlineTools.ShipToType shipTo = new ShipToType();
            // Ship-to uses ShipToAddressType, not the AddressType used for shipper and ship-from,
            // but the same five fields are copied.
            SelviNex.M3ServicesLib.UpsOnlineTools.ShipToAddressType addressT = new ShipToAddressType();
            addressT.AddressLine = m3Request.ShipToAddress.AddressLines.ToArray();
            addressT.City = m3Request.ShipToAddress.City;
            addressT.PostalCode = m3Request.ShipToAddress.PostalCode;
            addressT.StateProvinceCode = m3Request.ShipToAddress.StateProvinceCode;
            addressT.CountryCode = m3Request.ShipToAddress.CountryCode;
            shipTo.Address = addressT;
            shipment.ShipTo = shipTo;

            SelviNex.M3ServicesLib.UpsOnlineTools.CodeDescriptionType service = new SelviNex.M3ServicesLib.UpsOnlineTools.CodeDescriptionType();
            service.Code = m3Request.ServiceCode;
            shipment.Service = service;

            List<SelviNex.M3ServicesLib.UpsOnlineTools.PackageType> pkgList = new List<SelviNex.M3ServicesLib.UpsOnlineTools.PackageType>();
            // Each Package becomes one UPS PackageType, in list order. An empty Packages list
            // sends an empty package array.
            foreach (Package pkg in m3Request.Packages)
            {
                SelviNex.M3ServicesLib.UpsOnlineTools.PackageType packageType = new SelviNex.M3ServicesLib.UpsOnlineTools.PackageType();
                SelviNex.M3ServicesLib.UpsOnlineTools.PackageWeightType packageWeight = new PackageWeightType();
                packageWeight.Weight = pkg.Weight;
                SelviNex.M3ServicesLib.UpsOnlineTools.CodeDescriptionType unitOfMeasurement = new SelviNex.M3ServicesLib.UpsOnlineTools.CodeDescriptionType();
                unitOfMeasurement.Code = pkg.WeightUomCode;
                unitOfMeasurement.Description = pkg.WeightUomDesc;
                packageWeight.UnitOfMeasurement = unitOfMeasurement;
                packageType.PackageWeight = packageWeight;
                // Dimensions are attached if any one of the four fields is non-empty. For example,
                // Height "10" with the other three empty still sends a Dimensions block, with an
                // empty unit code and empty Length and Width.
                if (pkg.DimensionUomCode != "" || pkg.Height != "" || pkg.Length != "" || pkg.Width != "")
                {
                    SelviNex.M3ServicesLib.UpsOnlineTools.DimensionsType pkgDimensions = new DimensionsType();
                    SelviNex.M3ServicesLib.UpsOnlineTools.CodeDescriptionType dimensionUnitOfMeasurement = new SelviNex.M3ServicesLib.UpsOnlineTools.CodeDescriptionType();
                    dimensionUnitOfMeasurement.Code = pkg.DimensionUomCode;
                    pkgDimensions.UnitOfMeasurement = dimensionUnitOfMeasurement;
                    pkgDimensions.Height = pkg.Height;
                    pkgDimensions.Length = pkg.Length;
                    pkgDimensions.Width = pkg.Width;
                    packageType.Dimensions = pkgDimensions;
                }
                // Insurance is added only when DeclaredValue is non-empty. The currency is always
                // "USD", whatever currency the caller uses elsewhere.
                if (pkg.DeclaredValue != "")
                {
                    SelviNex.M3ServicesLib.UpsOnlineTools.PackageServiceOptionsType packageServiceOptions = new PackageServiceOptionsType();
                    SelviNex.M3ServicesLib.UpsOnlineTools.InsuredValueType insuredValue = new InsuredValueType();
                    insuredValue.CurrencyCode = "USD";
                    insuredValue.MonetaryValue = pkg.DeclaredValue;
                    packageServiceOptions.DeclaredValue = insuredValue;
                    packageType.PackageServiceOptions = packageServiceOptions;
                }
                SelviNex.M3ServicesLib.UpsOnlineTools.CodeDescriptionType packagingType = new SelviNex.M3ServicesLib.UpsOnlineTools.CodeDescriptionType();
                // The packaging code comes from each Package, so packages in one request can carry
                // different codes.
                packagingType.Code = pkg.PackagingType;
                packageType.PackagingType = packagingType;
                pkgList.Add(packageType);
            }
            shipment.Package = pkgList.ToArray();

            rateRequest.Shipment = shipment;

            // This is the only network call. Any failure it raises goes straight to the caller,
            // and no partial response object is returned.
            SelviNex.M3ServicesLib.UpsOnlineTools.RateResponse rateResponse = rateService.ProcessRate(rateRequest);

            M3UpsRateResponse returnObj = new M3UpsRateResponse();
            returnObj.StatusCode = rateResponse.Response.ResponseStatus.Code;
            returnObj.StatusDesc = rateResponse.Response.ResponseStatus.Description;
            // Alert may be null when UPS sends no alerts. In that case the Alerts list stays
            // empty.
            if (rateResponse.Response.Alert != null)
            {
                foreach (SelviNex.M3ServicesLib.UpsOnlineTools.CodeDescriptionType1 alert in rateResponse.Response.Alert)
                {
                    returnObj.Alerts.Add(new CodeDesc(alert.Code, alert.Description));
                }
            }

            // Each rated shipment becomes one Rate, in the order UPS returns them.
            foreach (SelviNex.M3ServicesLib.UpsOnlineTools.RatedShipmentType ratedShipment in rateResponse.RatedShipment)
            {
                Rate rateObj = new Rate();
                rateObj.ServiceCode = ratedShipment.Service.Code;
                rateObj.ServiceDesc = ratedShipment.Service.Description;
                // When UPS returns no negotiated charges, MonetaryValueAccount keeps the Rate
                // default of "". Only MonetaryValueList and CurrencyCode are always filled. The
                // AccountNVPairs and ListNVPairs lists are left empty.
                if (ratedShipment.NegotiatedRateCharges != null)
                {
                    rateObj.MonetaryValueAccount = ratedShipment.NegotiatedRateCharges.TotalCharge.MonetaryValue;
                }
                rateObj.MonetaryValueList = ratedShipment.TotalCharges.MonetaryValue;
                rateObj.CurrencyCode = ratedShipment.TotalCharges.CurrencyCode;
                returnObj.Rates.Add(rateObj);
            }

            return returnObj;
        }

        /// <summary>
        /// Validate UPS Address
        /// </summary>
        /// <param name="m3Req"></param>
        /// <returns></returns>
        public M3UpsAVResponse ValidateAddress(M3UpsAVRequest m3Req)
        {
            SelviNex.M3ServicesLib.UpsXAVService.XAVService xavService = new SelviNex.M3ServicesLib.UpsXAVService.XAVService();
            // Same setup order as GetRates, but it uses the XAV proxy's own UPSSecurity types,
            // which are separate classes from the rating proxy's types of the same name.
            xavService.Url = m3Req.Url;

            //set up security header
            SelviNex.M3ServicesLib.UpsXAVService.UPSSecurity securityHeader = new SelviNex.M3ServicesLib.UpsXAVService.UPSSecurity();
            SelviNex.M3ServicesLib.UpsXAVService.UPSSecurityServiceAccessToken serviceAccessToken = new SelviNex.M3ServicesLib.UpsXAVService.UPSSecurityServiceAccessToken();
            serviceAccessToken.AccessLicenseNumber = m3Req.AccessKey;
            securityHeader.ServiceAccessToken = serviceAccessToken;
            SelviNex.M3ServicesLib.UpsXAVService.UPSSecurityUsernameToken securityUserNameToken;
            securityUserNameToken = new SelviNex.M3ServicesLib.UpsXAVService.UPSSecurityUsernameToken();
            securityUserNameToken.Username = m3Req.UserName;
            securityUserNameToken.Password = m3Req.Password;
            securityHeader.UsernameToken = securityUserNameToken;
            xavService.UPSSecurityValue = securityHeader;


            SelviNex.M3ServicesLib.UpsXAVService.XAVRequest xavRequest = new XAVRequest();

            SelviNex.M3ServicesLib.UpsXAVService.RequestType request = new SelviNex.M3ServicesLib.UpsXAVService.RequestType();
            // The comparison is exact and case-sensitive. "Y" selects option "3", while "y", "N"
            // or "" all select "1". The same flag later decides whether ResidentialStatus is read
            // from each candidate.
            bool doResidentialCheck = m3Req.CheckResidentialStatus == "Y";
            string[] requestOption = new string[1];
            requestOption[0] = doResidentialCheck ? "3" : "1";

            request.RequestOption = requestOption;
            xavRequest.Request = request;

            SelviNex.M3ServicesLib.UpsXAVService.AddressKeyFormatType addressKeyFormat = new AddressKeyFormatType();
            Address addressIn = m3Req.AddressToCheck;
            // CompanyName is sent as the consignee name. City maps to PoliticalDivision2, state to
            // PoliticalDivision1 and PostalCode to PostcodePrimaryLow. The reverse mapping below
            // must stay in step with these.
            addressKeyFormat.ConsigneeName = addressIn.CompanyName;
            addressKeyFormat.AddressLine = addressIn.AddressLines.ToArray();
            addressKeyFormat.PoliticalDivision2 = addressIn.City;
            addressKeyFormat.PoliticalDivision1 = addressIn.StateProvinceCode;
            addressKeyFormat.PostcodePrimaryLow = addressIn.PostalCode;
            addressKeyFormat.CountryCode = addressIn.CountryCode;

            xavRequest.AddressKeyFormat = addressKeyFormat;
            // This is the only network call here. Any exception from it reaches the caller
            // unhandled.
            XAVResponse xavResponse = xavService.ProcessXAV(xavRequest);

            M3UpsAVResponse returnObj = new M3UpsAVResponse();
            returnObj.StatusCode = xavResponse.Response.ResponseStatus.Code;
            returnObj.StatusDesc = xavResponse.Response.ResponseStatus.Description;
            if (xavResponse.Response.Alert != null)
            {
                foreach (SelviNex.M3ServicesLib.UpsXAVService.CodeDescriptionType alert in xavResponse.Response.Alert)
                {
                    returnObj.Alerts.Add(new CodeDesc(alert.Code, alert.Description));
                }
            }

            // When UPS returns no candidates, Matches stays empty but status and alerts are still
            // filled.
            if (xavResponse.Candidate != null)
            {
                foreach (SelviNex.M3ServicesLib.UpsXAVService.CandidateType candidate in xavResponse.Candidate)
                {
                    AVMatch match = new AVMatch();
                    // This fills the Address that AVMatch already created, in place, rather than
                    // building a new one.
                    Address address = match.AddressMatched;
                    // The request-side addressKeyFormat variable is reused for each candidate.
                    // This is harmless because the request has already been sent.
                    addressKeyFormat = candidate.AddressKeyFormat;
                    address.CompanyName = addressKeyFormat.ConsigneeName;
                    foreach ( string aline in addressKeyFormat.AddressLine)
                    {
                        address.AddressLines.Add(aline);
                    }
                    address.City = addressKeyFormat.PoliticalDivision2;
                    address.StateProvinceCode = addressKeyFormat.PoliticalDivision1;
                    address.PostalCode = addressKeyFormat.PostcodePrimaryLow;
                    if (!string.IsNullOrEmpty(addressKeyFormat.PostcodeExtendedLow))
                    {
                        // The extended code is added with a hyphen. For example, low "12345" and
                        // extended "6789" give "12345-6789". An empty extension leaves "12345".
                        address.PostalCode = address.PostalCode + "-" + addressKeyFormat.PostcodeExtendedLow;
                    }
                    address.CountryCode = addressKeyFormat.CountryCode;
                    // ResidentialStatus is set only when the residential check was asked for and
                    // UPS classified the candidate. Otherwise it stays "".
                    if ( doResidentialCheck && candidate.AddressClassification != null )
                    {
                        match.ResidentialStatus = candidate.AddressClassification.Description;
                    }
                    returnObj.Matches.Add(match);
                }
            }
            return returnObj;
        }
    }
}
