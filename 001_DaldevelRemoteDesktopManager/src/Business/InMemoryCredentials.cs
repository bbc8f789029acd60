/*
 * Describes credentials held only in memory. InMemoryCredentialField pairs a name with a
 * SecureString value and a sensitivity flag. BaseInMemoryCredentials declares which fields exist,
 * which fields are required, a required-field mode and a title. Each subclass overrides these for
 * one credential source. The base returns null fields, no required fields, mode All and an empty
 * title.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class InMemoryCredentialField
    {
        public InMemoryCredentialField(string name, SecureString value = null, bool isSensitive = false)
        {
            Name = name;
            Value = value;
            IsSensitive = isSensitive;
        }

        public bool IsSensitive { get; set; }

        public string Name { get; set; }

        public SecureString Value { get; set; }
    }

    public abstract class BaseInMemoryCredentials
    {
        #region Enum

        public enum RequiredMode
        {
            /// <summary>
            /// The numeric values are explicit, so they stay stable if the members are reordered.
            /// </summary>
            All = 0,
            AtLeastOne = 1,
        }

        #endregion

        #region Properties

        /// <summary>
        /// Keyed by field id; unlike InMemoryCredentialField, each value here is a plain string
        /// rather than a SecureString.
        /// </summary>
        public Dictionary<Guid, (string name, string value, bool isSensitive)> ExtraFields { get; set; }

        /// <summary>
        /// Null in the base, so a caller must handle a subclass that does not override it.
        /// </summary>
        public virtual Dictionary<Guid, (string name, bool isSensitive)> Fields => null;

        public virtual Guid[] RequiredFields => Array.Empty<Guid>();

        public virtual RequiredMode RequiredFieldsMode => RequiredMode.All;

        public virtual string Title => string.Empty;

        #endregion
    }

    public class MyPersonalInMemoryCredentials : BaseInMemoryCredentials
    {
        #region Properties

        /// <summary>
        /// Each get builds a new dictionary, so changes made to a returned instance are not kept.
        /// </summary>
        public override Dictionary<Guid, (string name, bool isSensitive)> Fields => new Dictionary<Guid, (string name, bool isSensitive)>
        {
            { new Guid("96827B82-93F5-409D-8A6B-67774F8D6060"), (UIResources.lblPassword, true) }
        };

        /// <summary>
        /// Two ids are listed; the second is the password id declared in Fields above. A new array
        /// is built on each get.
        /// </summary>
        public override Guid[] RequiredFields => new[]
        {
            new Guid("F57DBE6B-3A29-4702-B366-FE54C47D0F9E"),
            new Guid("96827B82-93F5-409D-8A6B-67774F8D6060")
        };

        /// <summary>
        /// AtLeastOne replaces the base's All for this source.
        /// </summary>
        public override RequiredMode RequiredFieldsMode => RequiredMode.AtLeastOne;

        /// <summary>
        /// The source name is placed into the shared gbXInMemory format string.
        /// </summary>
        public override string Title => string.Format(UIResources.gbXInMemory, UIResources.gbMyPersonalCredentials);

        #endregion
    }

    public class MyPrivilegedAccountInMemoryCredentials : BaseInMemoryCredentials
    {
        #region Properties

        public override Dictionary<Guid, (string name, bool isSensitive)> Fields => new Dictionary<Guid, (string name, bool isSensitive)>
        {
            { new Guid("EC9474F7-8FDE-40F3-B0A9-EE90E7353267"), (UIResources.lblPassword, true) }
        };

        public override Guid[] RequiredFields => new[]
        {
            new Guid("533AEDDE-EC69-4D5C-89C3-C7D39771C571"),
            new Guid("EC9474F7-8FDE-40F3-B0A9-EE90E7353267")
        };

        public override RequiredMode RequiredFieldsMode => RequiredMode.AtLeastOne;

        public override string Title => string.Format(UIResources.gbXInMemory, UIResources.gbMyPrivilegedAccount);

        #endregion
    }

    public class OnePasswordInMemoryCredentials : BaseInMemoryCredentials
    {
        #region Properties

        public override Dictionary<Guid, (string name, bool isSensitive)> Fields => new Dictionary<Guid, (string name, bool isSensitive)>
        {
            { new Guid("CD1047AF-3306-4A9D-9FA3-04259F0AC6CE"), (UIResources.lblPassword, true) }
        };

        /// <summary>
        /// Only Fields and Title are overridden, so this source keeps the base's empty
        /// RequiredFields and mode All.
        /// </summary>
        public override string Title => string.Format(UIResources.gbXInMemory, UIResources.gbOnePasswordMyAccountSettings);

        #endregion
    }
}
