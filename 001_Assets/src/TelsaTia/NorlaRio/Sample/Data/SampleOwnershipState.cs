/*
 * Ownership state of a sample, including a pending purchase request.
 */
namespace TelsaTia.NorlaRio.Sample.Data {
	public enum SampleOwnershipState {
		NotOwned,
		PurchaseRequested,
		Owned
	}
}
