/*
 * The two units of a weight; Pounds is the zero value.
 */
namespace lorlaVel.Entities{
	public enum WeightUnit{
		Pounds,
		Kilograms
	}
}
