/*
 * Looks up localized text for strings, descriptions and categories, each from its own named
 * resource set embedded in the executing assembly. Each manager is created on first use through
 * its property and then reused. The three lookup methods lock a manager, query it, and return the
 * caller's default when the value is missing or empty.
 */
using System;
using System.Reflection;
using System.Resources;

namespace DataDynamics.Globalization
{
    internal class Resources
    {
        /// <summary>
        /// These backing fields stay null until the matching property first runs.
        /// </summary>
        private static ResourceManager stringResourceManager;
        private static ResourceManager descriptionResourceManager;
        private static ResourceManager categoryResourceManager;

        internal static ResourceManager StringResourceManager
        {
            get
            {
                if (stringResourceManager == null)
                {
                    stringResourceManager = new ResourceManager("DataDynamics.ActiveReports.Resources.Strings",
                                                                Assembly.GetExecutingAssembly());
                }
                return stringResourceManager;
            }
            // Assigning null makes the next get build a fresh manager from the embedded Strings
            // resource set.
            set { stringResourceManager = value; }
        }

        internal static ResourceManager DescriptionResourceManager
        {
            get
            {
                if (descriptionResourceManager == null)
                {
                    descriptionResourceManager = new ResourceManager("DataDynamics.ActiveReports.Resources.Descriptions",
                                                                     Assembly.GetExecutingAssembly());
                }
                return descriptionResourceManager;
            }
        }

        internal static ResourceManager CategoryResourceManager
        {
            get
            {
                if (categoryResourceManager == null)
                {
                    categoryResourceManager = new ResourceManager("DataDynamics.ActiveReports.Resources.Categories",
                                                                  Assembly.GetExecutingAssembly());
                }
                return categoryResourceManager;
            }
        }

        /// <summary>
        /// No culture is passed, so ResourceManager.GetString looks the name up in the current UI
        /// culture. For example, if "X" is not in the resource set the lookup gives null, so
        /// GetString("X", "Y") returns "Y".
        /// </summary>
        internal static string GetString(string resourceName, string defaultValue)
        {
            lock (StringResourceManager)
            {
                string resourceValue = StringResourceManager.GetString(resourceName);
                // An empty string counts as missing, so a resource left blank still yields the
                // default.
                if (resourceValue == null || resourceValue.Length == 0) // note: "" == String.Empty returns True
                {
                    resourceValue = defaultValue;
                }
                return resourceValue;
            }
        }

        internal static string GetDescription(string resourceName, string defaultValue)
        {
            lock (StringResourceManager)
            {
                string resourceValue = DescriptionResourceManager.GetString(resourceName);
                if (resourceValue == null || resourceValue.Length == 0) // note: "" == String.Empty returns True
                {
                    resourceValue = defaultValue;
                }
                return resourceValue;
            }
        }

        internal static string GetCategory(string resourceName, string defaultValue)
        {
            // Reading the property here creates the backing field if needed, so the next line can
            // read the field directly without finding it null.
            lock (CategoryResourceManager)
            {
                string resourceValue = categoryResourceManager.GetString(resourceName);
                if (resourceValue == null || resourceValue.Length == 0) // note: "" == String.Empty returns True
                {
                    resourceValue = defaultValue;
                }
                return resourceValue;
            }
        }
    }
}
