using System.Reflection;

namespace InsuranceHelper.Util
{
    public static class Path
    {
        /// <summary>
        /// The folder of this library, where the other programs of the product sit.
        /// </summary>
        public static string GetDllPath()
        {
            return System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
