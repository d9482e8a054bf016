/*
 * Runs M3CreditCardService.DoTransaction against the InPay stub, which declines every transaction
 * unless ApproveForTest has turned approval on. The tests check that the invoice number and the
 * decline or approval code travel from the request to the response, and that an unknown method
 * gives code 999.
 */
using nsoftware.InPay;
using SelviNex.M3ServicesLib.M3CreditCard;
using Xunit;

namespace M3Tests
{
    public class CreditCardTests
    {
        static M3CreditCardRequest Sale()
        {
            return new M3CreditCardRequest { Method = "SALE", ReferenceDoc = "INV-1001", TransactionAmount = "25.00", CardNumber = "4111111111111111", ExpirationMonth = 12, ExpirationYear = 2030 };
        }

        [Fact]
        public void SaleIsNotApprovedByTheStandInGateway()
        {
            M3CreditCardResponse response = new M3CreditCardService().DoTransaction(Sale());
            Assert.False(response.Approved);
            Assert.Equal("INV-1001", response.InvoiceNumber);
            Assert.Equal("DECLINED", response.Code);
        }

        [Fact]
        public void EachMethodReachesItsGatewayCall()
        {
            // The approval flag is process-wide. The finally block turns it off again so that the
            // decline test sees a decline whichever test runs first.
            GatewayClient.ApproveForTest(true);
            try
            {
                foreach (string method in new[] { "CREDIT", "PREAUTH", "POSTAUTH", "REVERSAL", "SALE", "STORE.CARD" })
                {
                    M3CreditCardRequest request = Sale();
                    request.Method = method;
                    // The transaction id is set for every method, so methods that pass an id to
                    // the gateway always have one.
                    request.TransactionId = "T-9";
                    M3CreditCardResponse response = new M3CreditCardService().DoTransaction(request);
                    Assert.True(response.Approved, method);
                    Assert.Equal("INV-1001", response.InvoiceNumber);
                }
            }
            finally
            {
                GatewayClient.ApproveForTest(false);
            }
        }

        [Fact]
        public void UnknownMethodGivesCode999()
        {
            M3CreditCardRequest request = Sale();
            // "REFUND" is not one of the handled methods. The expected code is 999 even with
            // approval off.
            request.Method = "REFUND";
            Assert.Equal("999", new M3CreditCardService().DoTransaction(request).Code);
        }
    }
}
