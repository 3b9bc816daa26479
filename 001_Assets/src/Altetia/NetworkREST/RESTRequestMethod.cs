/*
 * The HTTP methods a REST request can use: GET or POST.
 */
namespace Altetia.NetworkREST
{
	public enum RESTRequestMethod
	{
		GET,
		POST
	}
}
