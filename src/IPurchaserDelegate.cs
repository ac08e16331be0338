/// <summary>
/// Purchaser callbacks: one when a purchase completes, one when initialization completes.
/// </summary>
public interface IPurchaserDelegate
{
    void PurchasingComplete();
    void PurchaserInitializingComplete();
}
