/*
 * Validation kinds that a ValidationRule switches on, numbered from None at 0 to Custom at 7.
 */
namespace Nemesis.UI.Components
{
	public enum ValidationMode
	{
		None                = 0,
		
		TextRequired        = 1,
				
		SelectedItem        = 2,
		
		SelectedItemRequired= 3,
		
		TargetType          = 4,
		
		TargetTypeRequired  = 5,
		
		Native              = 6,

        Custom              = 7
	}
}
