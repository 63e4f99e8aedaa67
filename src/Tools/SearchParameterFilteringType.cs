/*
 * Five matching kinds, from Equal at 0 through EndsWith at 4.
 */
namespace Nemesis.UI.Tools
{
	public enum SearchParameterFilteringType
	{
		Equal = 0,
	
		Like,

		Contains,

		StartsWith,

		EndsWith
	}
}
