// Stands in for the Prime31 plugins' HTTP verb enum.
namespace Prime31
{
	public enum HTTPVerb
	{
		GET,
		POST,
		PUT,
		DELETE
	}
}
