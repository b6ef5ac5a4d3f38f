namespace Prirenor.Interfaces.Licensing.Model
{
    /// <summary>
    /// License type based on expiration date
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// Implicit numbering gives Volume 0, Perpetual 1 and Subscription 2, so an unset value
        /// reads as Volume.
        /// </summary>
        Volume, //License has no expiration date
        Perpetual, //License expires in 10 years after active
        Subscription //License expires in a specific date
    }
}
