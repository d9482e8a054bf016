/*
 * Turns the library's own rate and address-validation requests into FedEx web-service proxy
 * requests, sends them to the URL the caller supplies, and maps each reply back into the library's
 * response types. GetRates first builds credentials with CreateRateRequest. It then fills the
 * shipment through SetRequestedShipment, which runs shipper, recipient, packages and SmartPost in
 * that order, and converts the reply with GetRateResponse and GetNVPairs. ValidateAddress follows
 * the same path with CreateAVRequest and GetAVResponse for a single address. In both calls, the
 * status and notifications are copied onto the response at any severity, so a rejected reply still
 * comes back as a response object with alerts rather than as an exception.
 */
using System;
using System.Collections.Generic;

namespace SelviNex.M3ServicesLib.M3FedEx
{
    public class M3FedExService
    {
        /// <summary>
        /// Returns a response with only status and alerts when the severity is anything other than
        /// SUCCESS, NOTE or WARNING, or when no rate details came back. Unparseable enum or number
        /// strings in the request throw before the service is called.
        /// </summary>
        public M3FedExRateResponse GetRates(M3FedExRateRequest m3Req)
        {
            M3FedExRateResponse m3Resp = new M3FedExRateResponse();
            // The endpoint comes from the request, so the caller picks which FedEx environment is
            // hit.
            FedExRateService.RateService service = new FedExRateService.RateService();
            service.Url = m3Req.Url;
            FedExRateService.RateRequest fedExReq = CreateRateRequest(m3Req);
            // The whole shipment is built before the call is made; a false result skips the call
            // and raises the exception below.
            if (SetRequestedShipment(fedExReq, m3Req))
            {
                FedExRateService.RateReply fedExResp = service.getRates(fedExReq);
                if (fedExResp.HighestSeverity == FedExRateService.NotificationSeverityType.SUCCESS ||
                    fedExResp.HighestSeverity == FedExRateService.NotificationSeverityType.NOTE ||
                    fedExResp.HighestSeverity == FedExRateService.NotificationSeverityType.WARNING)
                {
                    if (fedExResp.RateReplyDetails != null)
                    {
                        // This replaces the empty response created above. Status and alerts are
                        // set afterwards, so they always land on the object that is returned.
                        m3Resp = GetRateResponse(fedExResp);
                    }
                }
                // StatusCode holds the numeric enum value as text, and StatusDesc holds the member
                // name of that same value.
                m3Resp.StatusCode = ((int)fedExResp.HighestSeverity).ToString();
                m3Resp.StatusDesc = Enum.GetName(typeof(FedExRateService.NotificationSeverityType), fedExResp.HighestSeverity);
                // Every notification is kept as a code/message pair, including informational ones
                // on a successful reply.
                foreach (FedExRateService.Notification fedExNotification in fedExResp.Notifications)
                {
                    m3Resp.Alerts.Add(new CodeDesc(fedExNotification.Code, fedExNotification.Message));
                }
            }
            else
            {
                throw new Exception("GetRates Error: Unable to generate FedEx request");
            }
            return m3Resp;
        }
        /// <summary>
        /// Mirrors GetRates for address validation. Only one address is sent, and on an accepted
        /// severity GetAVResponse turns its proposed matches into AVMatch entries.
        /// </summary>
        public M3FedExAVResponse ValidateAddress(M3FedExAVRequest m3Req)
        {
            M3FedExAVResponse m3Resp = new M3FedExAVResponse();
            FedExAddressValidation.AddressValidationService service = new FedExAddressValidation.AddressValidationService();
            service.Url = m3Req.Url;
            FedExAddressValidation.AddressValidationRequest fedExReq = CreateAVRequest(m3Req);
            FedExAddressValidation.AddressValidationReply fedExResp = service.addressValidation(fedExReq);
            if (fedExResp.HighestSeverity == FedExAddressValidation.NotificationSeverityType.SUCCESS ||
                fedExResp.HighestSeverity == FedExAddressValidation.NotificationSeverityType.NOTE ||
                fedExResp.HighestSeverity == FedExAddressValidation.NotificationSeverityType.WARNING)
            {
                // As in GetRates, this swaps in a new response object; status and alerts are then
                // added to it below.
                m3Resp = GetAVResponse(fedExResp);
            }
            m3Resp.StatusCode = ((int)fedExResp.HighestSeverity).ToString();
            m3Resp.StatusDesc = Enum.GetName(typeof(FedExAddressValidation.NotificationSeverityType), fedExResp.HighestSeverity);
            foreach (FedExAddressValidation.Notification fedExNotification in fedExResp.Notifications)
            {
                m3Resp.Alerts.Add(new CodeDesc(fedExNotification.Code, fedExNotification.Message));
            }
            return m3Resp;
        }
        /// <summary>
        /// Matching is exact and case-sensitive on the four uppercase names. Any other value,
        /// including null, an empty string or "tight" in lowercase, falls back to MEDIUM.
        /// </summary>
        private FedExAddressValidation.AddressValidationAccuracyType ConvertAVAccuracy(string m3Accuracy)
        {
            FedExAddressValidation.AddressValidationAccuracyType fedExAccuracy = FedExAddressValidation.AddressValidationAccuracyType.MEDIUM;
            switch (m3Accuracy)
            {
                case "EXACT":
                    fedExAccuracy = FedExAddressValidation.AddressValidationAccuracyType.EXACT;
                    break;
                case "LOOSE":
                    fedExAccuracy = FedExAddressValidation.AddressValidationAccuracyType.LOOSE;
                    break;
                case "MEDIUM":
                    fedExAccuracy = FedExAddressValidation.AddressValidationAccuracyType.MEDIUM;
                    break;
                case "TIGHT":
                    fedExAccuracy = FedExAddressValidation.AddressValidationAccuracyType.TIGHT;
                    break;
            }
            return fedExAccuracy;
        }
        /// <summary>
        /// Returns the enum member name; Enum.GetName gives null for a value the enum does not
        /// define.
        /// </summary>
        private string ConvertAVChange(FedExAddressValidation.AddressValidationChangeType change)
        {
            return Enum.GetName(typeof(FedExAddressValidation.AddressValidationChangeType), change);
        }
        /// <summary>
        /// Builds the rate-service form of an address, used for both the shipper and the recipient.
        /// </summary>
        private FedExRateService.Address ConvertAddress(Address m3Addr)
        {
            FedExRateService.Address fedExAddr = new FedExRateService.Address();
            // The lines are copied into a new array, so later edits to the source list do not
            // reach the request.
            fedExAddr.StreetLines = m3Addr.AddressLines.ToArray();
            fedExAddr.City = m3Addr.City;
            fedExAddr.StateOrProvinceCode = m3Addr.StateProvinceCode;
            fedExAddr.PostalCode = m3Addr.PostalCode;
            fedExAddr.CountryCode = m3Addr.CountryCode;
            // Any non-empty value other than "0" or "N" counts as residential. For example, "Y",
            // "1" and a lowercase "n" all set the flag, because the comparison is case-sensitive.
            if (!string.IsNullOrEmpty(m3Addr.Residential) && m3Addr.Residential != "0" && m3Addr.Residential != "N")
            {
                // Both fields are set together; otherwise they stay false, and the residential
                // flag is not marked as specified for the proxy.
                fedExAddr.Residential = true;
                fedExAddr.ResidentialSpecified = true;
            }
            return fedExAddr;
        }
        /// <summary>
        /// This and the Enum.Parse converters below ignore case, so "abc" and "ABC" resolve to the
        /// same member. An unknown or empty string throws ArgumentException, and null throws
        /// ArgumentNullException.
        /// </summary>
        private FedExRateService.SmartPostAncillaryEndorsementType ConvertAncillaryEndorsementType(string strType)
        {
            return (FedExRateService.SmartPostAncillaryEndorsementType)Enum.Parse(typeof(FedExRateService.SmartPostAncillaryEndorsementType), strType, true);
        }
        private FedExRateService.LinearUnits ConvertLinearUom(string strUom)
        {
            return (FedExRateService.LinearUnits)Enum.Parse(typeof(FedExRateService.LinearUnits), strUom, true);
        }
        private FedExRateService.SmartPostIndiciaType ConvertIndiciaType(string strType)
        {
            return (FedExRateService.SmartPostIndiciaType)Enum.Parse(typeof(FedExRateService.SmartPostIndiciaType), strType, true);
        }
        private FedExRateService.PackagingType ConvertPackageType(string strType)
        {
            return (FedExRateService.PackagingType)Enum.Parse(typeof(FedExRateService.PackagingType), strType, true);
        }
        /// <summary>
        /// Turns the service name from a request into the proxy enum; the overload below goes the
        /// other way for reply data.
        /// </summary>
        private FedExRateService.ServiceType ConvertServiceType(string strType)
        {
            return (FedExRateService.ServiceType)Enum.Parse(typeof(FedExRateService.ServiceType), strType, true);
        }
        /// <summary>
        /// Used by GetRateResponse to get the service code text from each reply detail.
        /// </summary>
        private string ConvertServiceType(FedExRateService.ServiceType type)
        {
            return Enum.GetName(typeof(FedExRateService.ServiceType), type);
        }
        private FedExRateService.WeightUnits ConvertWeightUom(string strUom)
        {
            return (FedExRateService.WeightUnits)Enum.Parse(typeof(FedExRateService.WeightUnits), strUom, true);
        }
        /// <summary>
        /// Credentials are split across two blocks: key and password go in WebAuthenticationDetail,
        /// account and meter number go in ClientDetail.
        /// </summary>
        private FedExAddressValidation.AddressValidationRequest CreateAVRequest(M3FedExAVRequest m3Req)
        {
            FedExAddressValidation.AddressValidationRequest fedExReq = new FedExAddressValidation.AddressValidationRequest();
            FedExAddressValidation.WebAuthenticationCredential cred = new FedExAddressValidation.WebAuthenticationCredential();
            cred.Key = m3Req.AccessKey;
            cred.Password = m3Req.Password;
            FedExAddressValidation.WebAuthenticationDetail auth = new FedExAddressValidation.WebAuthenticationDetail();
            auth.UserCredential = cred;
            fedExReq.WebAuthenticationDetail = auth;
            FedExAddressValidation.ClientDetail cdet = new FedExAddressValidation.ClientDetail();
            cdet.AccountNumber = m3Req.AccountNumber;
            cdet.MeterNumber = m3Req.MeterNumber;
            fedExReq.ClientDetail = cdet;
            fedExReq.Version = new FedExAddressValidation.VersionId();
            // The timestamp is local machine time.
            fedExReq.RequestTimestamp = DateTime.Now;
            // Only an exact "Y" turns on the residential check; "y" or "Yes" leave it off and
            // unspecified.
            bool checkResidentialStatus = m3Req.CheckResidentialStatus == "Y";
            fedExReq.Options = new FedExAddressValidation.AddressValidationOptions();
            if (checkResidentialStatus)
            {
                fedExReq.Options.CheckResidentialStatus = true;
                fedExReq.Options.CheckResidentialStatusSpecified = true;
            }
            // The proxy field is a string, so the number is sent as text, for example 3 becomes
            // "3".
            fedExReq.Options.MaximumNumberOfMatches = m3Req.MaxMatches.ToString(); 
            // An unrecognised accuracy string quietly becomes MEDIUM here instead of throwing.
            fedExReq.Options.StreetAccuracy = ConvertAVAccuracy(m3Req.Accuracy);
            FedExAddressValidation.Address addr = new FedExAddressValidation.Address();
            Address m3Addr = m3Req.AddressToCheck;
            addr.StreetLines = m3Addr.AddressLines.ToArray();
            addr.City = m3Addr.City;
            addr.StateOrProvinceCode = m3Addr.StateProvinceCode;
            addr.PostalCode = m3Addr.PostalCode;
            addr.CountryCode = m3Addr.CountryCode;
            FedExAddressValidation.AddressToValidate addrToValidate = new FedExAddressValidation.AddressToValidate();
            // A single address goes out with id "1", which is why GetAVResponse reads only the
            // first entry of AddressResults.
            addrToValidate.AddressId = "1";
            addrToValidate.CompanyName = m3Req.AddressToCheck.CompanyName;
            addrToValidate.Address = addr;
            fedExReq.AddressesToValidate = new FedExAddressValidation.AddressToValidate[1];
            fedExReq.AddressesToValidate[0] = addrToValidate;
            return fedExReq;
        }
        /// <summary>
        /// Sets only credentials and the version; RequestedShipment is attached afterwards by
        /// SetRequestedShipment.
        /// </summary>
        private FedExRateService.RateRequest CreateRateRequest(M3FedExRateRequest m3Req)
        {
            FedExRateService.RateRequest fedExReq = new FedExRateService.RateRequest();
            FedExRateService.WebAuthenticationCredential cred = new FedExRateService.WebAuthenticationCredential();
            cred.Key = m3Req.AccessKey;
            cred.Password = m3Req.Password;
            FedExRateService.WebAuthenticationDetail auth = new FedExRateService.WebAuthenticationDetail();
            auth.UserCredential = cred;
            fedExReq.WebAuthenticationDetail = auth;
            FedExRateService.ClientDetail cdet = new FedExRateService.ClientDetail();
            cdet.AccountNumber = m3Req.AccountNumber;
            cdet.MeterNumber = m3Req.MeterNumber;
            fedExReq.ClientDetail = cdet;
            fedExReq.Version = new FedExRateService.VersionId();
            return fedExReq;
        }
        /// <summary>
        /// Produces one AVMatch for each proposed address of the first result, in the order the
        /// service returned them.
        /// </summary>
        private M3FedExAVResponse GetAVResponse(FedExAddressValidation.AddressValidationReply resp)
        {
            M3FedExAVResponse m3Resp = new M3FedExAVResponse();
            foreach (FedExAddressValidation.ProposedAddressDetail fedExPAD in resp.AddressResults[0].ProposedAddressDetails)
            {
                AVMatch match = new AVMatch();
                // The fields are written into the address object that the match already holds,
                // rather than into a new one that is assigned to it.
                Address m3Addr = match.AddressMatched;
                FedExAddressValidation.Address fedExAddr = fedExPAD.Address;
                m3Addr.CompanyName = fedExPAD.CompanyName;
                foreach (string sLine in fedExAddr.StreetLines)
                {
                    m3Addr.AddressLines.Add(sLine);
                }
                m3Addr.City = fedExAddr.City;
                m3Addr.StateProvinceCode = fedExAddr.StateOrProvinceCode;
                m3Addr.PostalCode = fedExAddr.PostalCode;
                m3Addr.CountryCode = fedExAddr.CountryCode;
                // ResidentialStatus is left unset unless the service marks it as specified, so
                // callers see no value instead of a default.
                if (fedExPAD.ResidentialStatusSpecified)
                {
                    match.ResidentialStatus = fedExPAD.ResidentialStatus.ToString();
                }
                match.Score = fedExPAD.Score;
                // Each change type is stored as its enum member name.
                foreach (FedExAddressValidation.AddressValidationChangeType change in fedExPAD.Changes)
                {
                    match.Changes.Add(ConvertAVChange(change));
                }
                m3Resp.Matches.Add(match);
            }
            return m3Resp;
        }
        /// <summary>
        /// Appends readable name/value pairs for one rate detail to the list it is given, which is
        /// either the account list or the list-price list of a Rate. Money blocks are added only
        /// when present, as an amount and currency pair.
        /// </summary>
        private void GetNVPairs(List<NVPair> oneNVPair, FedExRateService.ShipmentRateDetail oneRateDetail)
        {
            if (oneRateDetail.TotalNetCharge != null)
            {
                // Net charge adds currency before amount, while the blocks below add amount first;
                // anyone relying on pair order should know this.
                oneNVPair.Add(new NVPair("Total net charge currency", oneRateDetail.TotalNetCharge.Currency));
                oneNVPair.Add(new NVPair("Total net charge amount", oneRateDetail.TotalNetCharge.Amount.ToString()));
            }
            if (oneRateDetail.TotalBaseCharge != null)
            {
                oneNVPair.Add(new NVPair("Total base charge amount", oneRateDetail.TotalBaseCharge.Amount.ToString()));
                oneNVPair.Add(new NVPair("Total base charge currency", oneRateDetail.TotalBaseCharge.Currency));
            }
            if (oneRateDetail.TotalFreightDiscounts != null)
            {
                oneNVPair.Add(new NVPair("Total freight discounts amount", oneRateDetail.TotalFreightDiscounts.Amount.ToString()));
                oneNVPair.Add(new NVPair("Total freight discounts currency", oneRateDetail.TotalFreightDiscounts.Currency));
            }
            if (oneRateDetail.TotalNetFedExCharge != null)
            {
                oneNVPair.Add(new NVPair("Total net FedEx charge amount", oneRateDetail.TotalNetFedExCharge.Amount.ToString()));
                oneNVPair.Add(new NVPair("Total net FedEx charge currency", oneRateDetail.TotalNetFedExCharge.Currency));
            }
            if (oneRateDetail.TotalRebates != null)
            {
                oneNVPair.Add(new NVPair("Total rebates amount", oneRateDetail.TotalRebates.Amount.ToString()));
                oneNVPair.Add(new NVPair("Total rebates currency", oneRateDetail.TotalRebates.Currency));
            }
            if (oneRateDetail.TotalSurcharges != null)
            {
                oneNVPair.Add(new NVPair("Total surcharges amount", oneRateDetail.TotalSurcharges.Amount.ToString()));
                oneNVPair.Add(new NVPair("Total surcharges currency", oneRateDetail.TotalSurcharges.Currency));
            }
            if (oneRateDetail.TotalTaxes != null)
            {
                oneNVPair.Add(new NVPair("Total taxes amount", oneRateDetail.TotalTaxes.Amount.ToString()));
                oneNVPair.Add(new NVPair("Total taxes currency", oneRateDetail.TotalTaxes.Currency));
            }
            if (oneRateDetail.TotalNetChargeWithDutiesAndTaxes != null)
            {
                oneNVPair.Add(new NVPair("Total net charge with duties and taxes amount", oneRateDetail.TotalNetChargeWithDutiesAndTaxes.Amount.ToString()));
                oneNVPair.Add(new NVPair("Total net charge with duties and taxes currency", oneRateDetail.TotalNetChargeWithDutiesAndTaxes.Currency));
            }
            if (oneRateDetail.TotalNetFreight != null)
            {
                oneNVPair.Add(new NVPair("Total net freight amount", oneRateDetail.TotalNetFreight.Amount.ToString()));
                oneNVPair.Add(new NVPair("Total net freight currency", oneRateDetail.TotalNetFreight.Currency));
            }
            if (oneRateDetail.Taxes != null)
            {
                oneNVPair.Add(new NVPair("Taxes", oneRateDetail.Taxes.ToString()));
            }
            if (oneRateDetail.DutiesAndTaxes != null)
            {
                oneNVPair.Add(new NVPair("Duties and taxes", oneRateDetail.DutiesAndTaxes.ToString()));
            }
            if (oneRateDetail.TotalDutiesAndTaxes != null)
            {
                oneNVPair.Add(new NVPair("Total duties and taxes amount", oneRateDetail.TotalDutiesAndTaxes.Amount.ToString()));
                oneNVPair.Add(new NVPair("Total duties and taxes currency", oneRateDetail.TotalDutiesAndTaxes.Currency));
            }
            if (oneRateDetail.FreightRateDetail != null)
            {
                oneNVPair.Add(new NVPair("Freight rate detail base charge calculation", oneRateDetail.FreightRateDetail.BaseChargeCalculation.ToString()));
                oneNVPair.Add(new NVPair("Freight rate detail base charges", oneRateDetail.FreightRateDetail.BaseCharges.ToString()));
                oneNVPair.Add(new NVPair("Freight rate detail quote number", oneRateDetail.FreightRateDetail.QuoteNumber));
                oneNVPair.Add(new NVPair("Freight rate detail notations", oneRateDetail.FreightRateDetail.Notations.ToString()));
            }
            if (oneRateDetail.CurrencyExchangeRate != null)
            {
                oneNVPair.Add(new NVPair("Currency exchange rate from currency", oneRateDetail.CurrencyExchangeRate.FromCurrency));
                oneNVPair.Add(new NVPair("Currency exchange rate into currency", oneRateDetail.CurrencyExchangeRate.IntoCurrency));
                oneNVPair.Add(new NVPair("Currency exchange rate", oneRateDetail.CurrencyExchangeRate.Rate.ToString()));
            }
            if (oneRateDetail.TotalVariableHandlingCharges != null)
            {
                oneNVPair.Add(new NVPair("Total variable handling changes total customer charge amount", oneRateDetail.TotalVariableHandlingCharges.TotalCustomerCharge.Amount.ToString()));
                oneNVPair.Add(new NVPair("Total variable handling changes total customer charge currency", oneRateDetail.TotalVariableHandlingCharges.TotalCustomerCharge.Currency));
                oneNVPair.Add(new NVPair("Total variable handling change amount", oneRateDetail.TotalVariableHandlingCharges.VariableHandlingCharge.Amount.ToString()));
                oneNVPair.Add(new NVPair("Total variable handling change currency", oneRateDetail.TotalVariableHandlingCharges.VariableHandlingCharge.Currency));
            }
            if (oneRateDetail.FreightDiscounts != null)
            {
                oneNVPair.Add(new NVPair("Freight discounts", oneRateDetail.FreightDiscounts.ToString()));
            }
            if (oneRateDetail.Rebates != null)
            {
                oneNVPair.Add(new NVPair("Rebates", oneRateDetail.Rebates.ToString()));
            }
            if (oneRateDetail.SpecialRatingApplied != null)
            {
                oneNVPair.Add(new NVPair("Special rating applied", oneRateDetail.SpecialRatingApplied.ToString()));
            }
            if (oneRateDetail.DimDivisor != null)
            {
                oneNVPair.Add(new NVPair("Dim divisor", oneRateDetail.DimDivisor));
            }
            // These eight pairs are added on every call. Enum values appear as their member names,
            // and string fields may carry null values.
            oneNVPair.Add(new NVPair("Dim divisor type", oneRateDetail.DimDivisorType.ToString()));
            oneNVPair.Add(new NVPair("Fuel surcharge percent", oneRateDetail.FuelSurchargePercent.ToString()));
            oneNVPair.Add(new NVPair("Minimum charge type", oneRateDetail.MinimumChargeType.ToString()));
            oneNVPair.Add(new NVPair("Pricing code", oneRateDetail.PricingCode.ToString()));
            oneNVPair.Add(new NVPair("Rated weight method", oneRateDetail.RatedWeightMethod.ToString()));
            oneNVPair.Add(new NVPair("Rate scale", oneRateDetail.RateScale));
            oneNVPair.Add(new NVPair("Rate type", oneRateDetail.RateType.ToString()));
            oneNVPair.Add(new NVPair("Rate zone", oneRateDetail.RateZone));
            if (oneRateDetail.TotalBillingWeight != null)
            {
                oneNVPair.Add(new NVPair("Total billing weight units", oneRateDetail.TotalBillingWeight.Units.ToString()));
                oneNVPair.Add(new NVPair("Total billing weight value", oneRateDetail.TotalBillingWeight.Value.ToString()));
            }
            if (oneRateDetail.TotalDimWeight != null)
            {
                oneNVPair.Add(new NVPair("Total dim weight units", oneRateDetail.TotalDimWeight.Units.ToString()));
                oneNVPair.Add(new NVPair("Total dim weight value", oneRateDetail.TotalDimWeight.Value.ToString()));
            }
            // Each surcharge adds a pair named after its description. For example, description
            // "Fuel" with amount 4.25 gives ("Fuel surcharge", "4.25").
            foreach (FedExRateService.Surcharge fedExSurcharge in oneRateDetail.Surcharges)
            {
                oneNVPair.Add(new NVPair(fedExSurcharge.Description + " surcharge", fedExSurcharge.Amount.Amount.ToString()));
            }
        }
        /// <summary>
        /// Builds one Rate per service in the reply. The service code text is reused as the
        /// description.
        /// </summary>
        private M3FedExRateResponse GetRateResponse(FedExRateService.RateReply resp)
        {
            M3FedExRateResponse m3Resp = new M3FedExRateResponse();
            Rate m3Rate;
            foreach (FedExRateService.RateReplyDetail replyDetail in resp.RateReplyDetails)
            {
                m3Rate = new Rate();
                m3Rate.ServiceCode = ConvertServiceType(replyDetail.ServiceType);
                m3Rate.ServiceDesc = m3Rate.ServiceCode;
                // These flags are reset for each service. Package-level rates take precedence over
                // shipment-level ones, separately for account and list prices. Rate types other
                // than the four below are ignored.
                bool accountPackageFound = false;
                bool listPackageFound = false;
                bool accountShipmentFound = false;
                bool listShipmentFound = false;
                foreach (FedExRateService.RatedShipmentDetail shipmentDetail in replyDetail.RatedShipmentDetails)
                {
                    FedExRateService.ShipmentRateDetail rateDetail = shipmentDetail.ShipmentRateDetail; 
                    switch (rateDetail.RateType)
                    {
                        // The first package-level account rate is always taken, even when a
                        // shipment-level account rate was already recorded.
                        case FedExRateService.ReturnedRateType.PAYOR_ACCOUNT_PACKAGE:
                            if (!accountPackageFound)
                            {
                                accountPackageFound = true;
                                // CurrencyCode is shared by the account and list branches, so it
                                // ends up with the currency of whichever rate was taken last.
                                m3Rate.CurrencyCode = rateDetail.TotalNetCharge.Currency;
                                m3Rate.MonetaryValueAccount = rateDetail.TotalNetCharge.Amount.ToString();
                                // The list is appended to, not replaced. If a shipment-level rate
                                // of 10.00 comes before a package-level one of 9.50,
                                // MonetaryValueAccount ends as "9.50" and AccountNVPairs holds the
                                // pairs of both.
                                GetNVPairs(m3Rate.AccountNVPairs, rateDetail);
                            }
                            break;
                        case FedExRateService.ReturnedRateType.PAYOR_LIST_PACKAGE:
                            if (!listPackageFound)
                            {
                                listPackageFound = true;
                                m3Rate.CurrencyCode = rateDetail.TotalNetCharge.Currency;
                                m3Rate.MonetaryValueList = rateDetail.TotalNetCharge.Amount.ToString();
                                GetNVPairs(m3Rate.ListNVPairs, rateDetail);
                            }
                            break;
                        // A shipment-level account rate is used only if no package-level or
                        // shipment-level account rate has been seen yet for this service.
                        case FedExRateService.ReturnedRateType.PAYOR_ACCOUNT_SHIPMENT:
                            if (!accountPackageFound && !accountShipmentFound)
                            {
                                accountShipmentFound = true;
                                m3Rate.CurrencyCode = rateDetail.TotalNetCharge.Currency;
                                m3Rate.MonetaryValueAccount = rateDetail.TotalNetCharge.Amount.ToString();
                                GetNVPairs(m3Rate.AccountNVPairs, rateDetail);
                            }
                            break;
                        case FedExRateService.ReturnedRateType.PAYOR_LIST_SHIPMENT:
                            if (!listPackageFound && !listShipmentFound)
                            {
                                listShipmentFound = true;
                                m3Rate.CurrencyCode = rateDetail.TotalNetCharge.Currency;
                                m3Rate.MonetaryValueList = rateDetail.TotalNetCharge.Amount.ToString();
                                GetNVPairs(m3Rate.ListNVPairs, rateDetail);
                            }
                            break;
                    }
                }
                m3Resp.Rates.Add(m3Rate);
            }
            return m3Resp;
        }
        /// <summary>
        /// Fills the package line items and the total insured value; it returns true on every path
        /// that does not throw.
        /// </summary>
        private bool SetPackages(FedExRateService.RequestedShipment shipment, M3FedExRateRequest m3Req)
        {
            bool success = true;
            decimal totalDeclaredValue = 0;
            List<FedExRateService.RequestedPackageLineItem> fedExPackages = new List<FedExRateService.RequestedPackageLineItem>();
            foreach(Package p in m3Req.Packages)
            {
                FedExRateService.RequestedPackageLineItem rPli = new FedExRateService.RequestedPackageLineItem();
                // Sequence numbers start at 1 and follow the order of m3Req.Packages.
                rPli.SequenceNumber = (fedExPackages.Count + 1).ToString();
                FedExRateService.Weight weight = new FedExRateService.Weight();
                // Parsing uses the invariant culture, so "1.5" always means one and a half
                // whatever the thread culture is. Empty or malformed text throws FormatException.
                weight.Value = decimal.Parse(p.Weight, System.Globalization.CultureInfo.InvariantCulture);
                weight.Units = ConvertWeightUom(p.WeightUomCode);
                rPli.Weight = weight;
                // Dimensions are sent if any one of the four fields is non-empty. The unit is then
                // parsed too, so sizes without a unit code make ConvertLinearUom throw.
                if (p.DimensionUomCode != "" || p.Height != "" || p.Length != "" || p.Width != "")
                {
                    FedExRateService.Dimensions d = new FedExRateService.Dimensions();
                    d.Units = ConvertLinearUom(p.DimensionUomCode);
                    d.Length = p.Length;
                    d.Height = p.Height;
                    d.Width = p.Width;
                    rPli.Dimensions = d;
                }
                if (p.DeclaredValue != "")
                {
                    // Declared values add up across packages. For example, "100" and "25.50" give
                    // 125.50, while packages with "" add nothing.
                    totalDeclaredValue += decimal.Parse(p.DeclaredValue, System.Globalization.CultureInfo.InvariantCulture);
                }
                fedExPackages.Add(rPli);
            }
            // With no declared values, or a total of zero or less, TotalInsuredValue is left out.
            // When it is sent, the currency is always USD.
            if (totalDeclaredValue > 0)
            {
                shipment.TotalInsuredValue = new FedExRateService.Money();
                shipment.TotalInsuredValue.Currency = "USD";
                shipment.TotalInsuredValue.Amount = totalDeclaredValue;
            }
            // The count is sent as text and equals the number of line items built.
            shipment.PackageCount = fedExPackages.Count.ToString();
            shipment.RequestedPackageLineItems = fedExPackages.ToArray();
            return success;
        }
        private bool SetRecipient(FedExRateService.RequestedShipment shipment, M3FedExRateRequest m3Req)
        {
            bool success = true;
            shipment.Recipient = new FedExRateService.Party();
            shipment.Recipient.Address = ConvertAddress(m3Req.ShipToAddress);
            return success;
        }
        /// <summary>
        /// Asks for both ACCOUNT and LIST rates, which is what lets GetRateResponse fill both the
        /// account and the list monetary values.
        /// </summary>
        private bool SetRequestedShipment(FedExRateService.RateRequest req, M3FedExRateRequest m3Req)
        {
            bool success = true;
            FedExRateService.RequestedShipment shipment = new FedExRateService.RequestedShipment();
            shipment.RateRequestTypes = new FedExRateService.RateRequestType[2];
            shipment.RateRequestTypes[0] = FedExRateService.RateRequestType.ACCOUNT;
            shipment.RateRequestTypes[1] = FedExRateService.RateRequestType.LIST;
            shipment.PackageDetail = FedExRateService.RequestedPackageDetailType.INDIVIDUAL_PACKAGES; 
            shipment.PackageDetailSpecified = true;
            // The packaging type is parsed before any party is set, so a bad value throws before
            // the shipper is built.
            shipment.PackagingType = ConvertPackageType( m3Req.PackagingType);
            // Each later step runs only if the one before it returned true.
            success = SetShipper(shipment, m3Req);
            if (success)
            {
                success = SetRecipient(shipment, m3Req);
            }
            if (success)
            {
                success = SetPackages(shipment, m3Req);
            }
            if (success)
            {
                success = SetSmartPost(shipment, m3Req);
            }
            // The shipment is attached even when a step returned false.
            req.RequestedShipment = shipment; 
            return success;
        }
        private bool SetShipper(FedExRateService.RequestedShipment shipment, M3FedExRateRequest m3Req)
        {
            bool success = true;
            shipment.Shipper = new FedExRateService.Party();
            shipment.Shipper.Address = ConvertAddress(m3Req.ShipFromAddress);
            return success;
        }
        /// <summary>
        /// A SmartPost detail is added when any of indicia, endorsement or hub id is non-empty.
        /// Concatenation treats null as empty, so three nulls skip it.
        /// </summary>
        private bool SetSmartPost(FedExRateService.RequestedShipment shipment, M3FedExRateRequest m3Req)
        {
            bool success = true;
            if (!string.IsNullOrEmpty((m3Req.SmartPost.Indicia + m3Req.SmartPost.AncillaryEndorsement + m3Req.SmartPost.HubId)))
            {
                shipment.SmartPostDetail = new FedExRateService.SmartPostShipmentDetail();
                // Once the block is added, both enum fields are parsed. If only HubId is given, an
                // empty indicia or endorsement makes Enum.Parse throw.
                shipment.SmartPostDetail.Indicia = ConvertIndiciaType(m3Req.SmartPost.Indicia);
                shipment.SmartPostDetail.IndiciaSpecified = true;
                shipment.SmartPostDetail.AncillaryEndorsement = ConvertAncillaryEndorsementType(m3Req.SmartPost.AncillaryEndorsement);
                shipment.SmartPostDetail.AncillaryEndorsementSpecified = true;
                shipment.SmartPostDetail.HubId = m3Req.SmartPost.HubId;
            }
            return success;
        }
    }
}
