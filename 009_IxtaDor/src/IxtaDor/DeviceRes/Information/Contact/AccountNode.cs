using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Navigation tree node for one contact account; its groups are its children.
    /// </summary>
    public class AccountNode : ResNode, IAccountNode
    {
        private IContactAccount account;

        public AccountNode(IContactAccount account)
            : base(account.Name, "NodeState(Item)")
        {
            this.account = account;
        }

        public IContactAccount Account
        {
            get { return account; }
        }

        /// <summary>
        /// Uses its parent's page, like GroupNode.
        /// </summary>
        public override IResPage ResPage
        {
            get
            {
                if (this.ParentNode is IResNode)
                {
                    return (this.ParentNode as IResNode).ResPage;
                }
                return null;
            }
        }
    }
}
