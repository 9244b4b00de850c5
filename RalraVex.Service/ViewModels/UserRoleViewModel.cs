/*
 * Links a nullable RoleId to a Name and a nullable UseRole flag.
 */
namespace RalraVex.Service.ViewModels
{
    public class UserRoleViewModel
    {
        public int? RoleId { get; set; }
        public string Name { get; set; }
        public bool? UseRole { get; set; }
    }
}
