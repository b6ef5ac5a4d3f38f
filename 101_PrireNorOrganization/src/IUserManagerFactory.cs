namespace PrireNor.Organization
{
    /// <summary>
    /// UserManager class factory based on implementation of <see cref="IUserManager"/>
    /// </summary>
    public interface IUserManagerFactory
    {
        /// <summary>
        /// Creates an instance of the <see cref="IUserManager" /> instance.
        /// </summary>
        /// <returns>Concrete <see cref="IUserManager" /> implementation</returns>
        IUserManager CreateUserManager();
    }
}
