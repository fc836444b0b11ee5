namespace DLReader.Configuration
{
    /// <summary>
    /// This interface defines an abstraction for a black-box key/value store.
    /// </summary>
    /// <remarks>
    /// Use this interface to abstract the way you store and retrieve key/value pairs.
    /// </remarks>
    /// <seealso cref="DLReader.Configuration.AppConfiguration"/>
    public interface IConfiguration
    {
        /// <summary>
        /// Obtain the value of a parameter.
        /// </summary>
        /// <typeparam name="TValue">Type to return</typeparam>
        /// <param name="parameterName">Identifier</param>
        /// <param name="defaultValue">Value to return if the parameter is not stored.</param>
        /// <returns>The value of the parameter, if exist, or the default value</returns>
        TValue GetParameter<TValue>(string parameterName, TValue defaultValue);

        /// <summary>
        /// Store a new value
        /// </summary>
        /// <param name="parameterName">Identifier</param>
        /// <param name="newValue">The value to store</param>
        void SetParameter(string parameterName, object newValue);

        /// <summary>
        /// Removes all parameters in the configuration storage
        /// </summary>
        void RemoveAllParameters();
    }
}
