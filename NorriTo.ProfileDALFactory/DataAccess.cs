/*
 * Creates the profile data-access provider at runtime by loading the assembly named in the
 * ProfileDAL app setting and instantiating its NorriToProfileProvider type.
 */
using System.Reflection;
using System.Configuration;
using NorriTo.IProfileDAL;
namespace NorriTo.ProfileDALFactory
{
    public sealed class DataAccess
    {
        private static readonly string profilePath = ConfigurationManager.AppSettings["ProfileDAL"];

        public static INorriToProfileProvider CreateNorriToProfileProvider()
        {
            // The setting serves as both the assembly name and the namespace prefix, so a setting
            // of X loads assembly X and expects type X.NorriToProfileProvider.
            string FullClassName = profilePath + ".NorriToProfileProvider";
            return (INorriToProfileProvider)Assembly.Load(profilePath).CreateInstance(FullClassName);
        }
    }
}
