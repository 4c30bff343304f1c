/*
 * Quality levels ordered by value: Low 0, Medium 1, High 2.
 */
namespace DefaultWater
{
	public enum WaterQuality  {High = 2, Medium = 1, Low = 0}
}
