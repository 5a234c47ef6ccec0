using System;
using MELSALIO.FXM.Interop.Configuration;
using MELSALIO.FXM.Interop.Interfaces;

namespace MELSALIO.FXM.ConfigurationModel.Utilities
{
    public class UserRoleProvider
    {
        private readonly IDtmInfoProvider _dtmInfoProvider;

        public UserRoleProvider(IDtmInfoProvider dtmInfoProvider)
        {
            _dtmInfoProvider = dtmInfoProvider;
        }

        /// <summary>
        /// Gets the role of the DTM's user; a role it does not know gives the observer, who may not change anything
        /// </summary>
        public UserRole GetUserRole()
        {
            UserRole userRole;
            return Enum.TryParse(_dtmInfoProvider.UserRoleName, true, out userRole) ? userRole : UserRole.Observer;
        }
    }
}
