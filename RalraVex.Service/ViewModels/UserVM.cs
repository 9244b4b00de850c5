/*
 * Describes a user with an integer ID but a string RoleId, alongside RoleName and UserCount.
 */
namespace RalraVex.Service.ViewModels
{
    public class UserVM
    {
        public int ID { get; set; }

        public string UserName { get; set; }
        public string RoleId { get; set; }

        public int UserCount { get; set; }
        public string RoleName { get; set; }
    }
}
