/*
 * Three gender values, implicitly numbered 0 to 2.
 */
namespace Prime31
{
    public enum FlurryGender
    {
        Male,
        Female,
        Unknown,
    }
}
