/*
 * Compares ObjectId values by Class, Instance and Attribute, ignoring any other members.
 */
using System.Collections.Generic;
using Fdt.Cip;

namespace MELSALIO.FXM.DiagnosisModel.Utility
{
    public class ObjectIdComparer : IEqualityComparer<ObjectId>
    {
        #region IEqualityComparer<ObjectId> Members

        public bool Equals(ObjectId x, ObjectId y)
        {
            if (x.Class == y.Class && x.Instance == y.Instance && x.Attribute == y.Attribute)
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(ObjectId obj)
        {
            // Every id hashes to 0, so hashed collections decide matches with Equals alone.
            return 0;
        }

        #endregion
    }
}
