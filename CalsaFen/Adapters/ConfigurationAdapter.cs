/*
 * Wraps one EnvDTE project Configuration so its name, platform and named properties can be listed,
 * read and written. Reads of the configuration and platform names go straight to the
 * Configuration. Other names go through GetProperty; when no Property object is obtained, GetValue
 * falls back to the host's ReadProperty.
 */
using EnvDTE;
using CalsaFen.ObjectModel;
using System;
using System.Collections.Generic;

namespace CalsaFen.Adapters
{
    class ConfigurationAdapter : ConfigurationItemBase
    {
        private readonly PackageHost _dteAdapter;
        private readonly AssemblyFolder _project;
        private readonly Configuration _configuration;

        public ConfigurationAdapter(PackageHost dteAdapter, AssemblyFolder project, Configuration configuration)
        {
            _dteAdapter = dteAdapter;
            _project = project;
            _configuration = configuration;
        }

        public string ConfigurationName
        {
            get { return _configuration.ConfigurationName; }
        }

        public string PlatformName
        {
            get { return _configuration.PlatformName; }
        }

        internal void SetProperty(string name, object value)
        {
            // An unknown name, or a null project, makes GetProperty return null, so the write is
            // skipped without any error.
            Property oConfigurationProperty = GetProperty(name);
            if (oConfigurationProperty != null)
            {
                oConfigurationProperty.Value = value;
            }
        }

        public List<string> PropertyNames
        {
            get
            {
                List<string> propertyNames = new List<string>();

                // Lists every property of the configuration that has a non-empty name; duplicates
                // are not removed.
                foreach (Property oProperty in _configuration.Properties)
                {
                    string propertyName = oProperty.Name;
                    if (!string.IsNullOrEmpty(propertyName))
                    {
                        propertyNames.Add(propertyName);
                    }
                }

                return propertyNames;
            }
        }

        /// <summary>
        /// Gets a project configuration property from its name.
        /// Returns Nothing if the property does not exist.
        /// </summary>
        private Property GetProperty(string name)
        {
            Property property = null;

            // With no project this returns null without querying the configuration, even though
            // _configuration itself is present.
            if (_project != null)
            {
                try
                {
                    // Properties.Item throws for names the configuration lacks; non-fatal
                    // exceptions become a null result and fatal ones are rethrown.
                    property = _configuration.Properties.Item(name);
                }
                catch (Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
            }
            return property;
        }

        public object GetValue(string propertyName)
        {
            object propertyValue = null;

            // These two names are answered from the Configuration's own members and never reach
            // the property collection or the host.
            switch (propertyName)
            {
                case "ConfigurationName":
                    propertyValue = ConfigurationName;
                    break;
                case "PlatformName":
                    propertyValue = PlatformName;
                    break;
                default:
                    Property property = GetProperty(propertyName);
                    if (property != null)
                    {
                        try
                        {
                            // Reading a Property's Value can throw; a non-fatal failure returns
                            // null without trying the host fallback.
                            propertyValue = property.Value;
                        }
                        catch (Exception ex)
                        {
                            if (FileUtilities.IsFatalException(ex))
                            {
                                throw;
                            }
                        }
                    }
                    else
                    {
                        // Reached only when no Property object was found, including the case of a
                        // null project; the host then reads the value itself.
                        propertyValue = _dteAdapter.ReadProperty(_configuration, propertyName);
                    }

                    break;
            }

            return propertyValue;
        }
    }
}
