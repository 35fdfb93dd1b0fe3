using Elvizo.ESD.SAL.DataTypes;

namespace Elvizo.ESD.SAL.Services.Internal
{
    /// <summary>
    /// Manager interface to abstract away web service information from the sort configuration.
    /// </summary>
    public interface ISortConfigurationManager
    {
        /// <summary>
        /// Gets the sort configuration.
        /// </summary>
        SortConfiguration GetSortConfiguration();

        /// <summary>
        /// Gets the sort configuration bounds.
        /// </summary>
        SortConfigurationBounds GetSortConfigurationBounds();
    }
}
