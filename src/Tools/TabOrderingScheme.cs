/*
 * Default and AcrossFirst share the value 0 and sort in rows; DownFirst sorts in columns.
 */
namespace Nemesis.UI.Tools
{
	public enum TabOrderingScheme
	{
        Default    = 0,
		AcrossFirst = 0,
		DownFirst   = 1
	}
}
