/*
 * User account record with branch, login id, password, contact details, a nullable Status flag and
 * creation audit fields. It is linked to its BranchProfile and its MenuPermission entries.
 */
using System;
using System.Collections.Generic;

namespace IXRARIO.DAL
{
    public class UserInfo
    {
        public UserInfo()
        {
            // The permission set starts empty, so a new user has a non-null MenuPermissions.
            this.MenuPermissions = new HashSet<MenuPermission>();
        }
    
        public decimal ID { get; set; }
        public Nullable<decimal> BranchId { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public Nullable<bool> Status { get; set; }
        public string CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
    
        public virtual ICollection<MenuPermission> MenuPermissions { get; set; }
        public virtual BranchProfile BranchProfile { get; set; }
    }
}
