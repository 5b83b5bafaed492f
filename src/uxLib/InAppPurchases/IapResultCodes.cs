/*
 * Outcome codes an in-app purchase call can report: success, owned, cancelled, store and
 * verification failures, unavailability, and exception kinds.
 */
namespace uxLib.InAppPurchases
{
    public enum IapResultCodes
    {
        Ok,
        ItemAlreadyOwned,
        Cancelled,
        Failed,
        CannotMakePayment,
        VerificationFailed,
        ServiceUnavailabe,
        ItemUnavailable,
        NotSupported,
        InvalidOperationException,
        BadRequestException,
        UnknownException
    }
}
