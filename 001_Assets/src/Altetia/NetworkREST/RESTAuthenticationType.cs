/*
 * The authentication schemes a REST request can name; only basic is listed.
 */
namespace Altetia.NetworkREST
{
	public enum RESTAuthenticationType
	{
		BASIC
	}
}
