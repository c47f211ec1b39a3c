/// <summary>
/// Interface whose implementers supply two parameterless callbacks: purchase_completed and
/// purchase_failed.
/// </summary>
public interface PurchaserListener {
	void purchase_completed();
	void purchase_failed();
}
