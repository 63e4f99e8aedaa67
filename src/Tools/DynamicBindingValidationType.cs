/*
 * Three options, No, IfPresent and Always, numbered 0 to 2.
 */
namespace Nemesis.UI.Tools
{
	public enum DynamicBindingValidationType
	{
		No = 0,

		IfPresent = 1,

		Always = 2
	}
}
