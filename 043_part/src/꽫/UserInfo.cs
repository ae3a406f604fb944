/*
 * Holds one user record in private fields reached only through Get/Set pairs with no checks. The
 * ints read 0 and the strings read null until set. Its fields match the first five in ContactInfo,
 * which adds phone, type and status.
 */
using Platform;
namespace 꽫
{
	public class UserInfo
	{
		private int id = default(int);

		private int companyId = default(int);

		private int userId = default(int);

		private string name = default(string);

		private string email = default(string);

		public int GetId()
		{
			return id;
		}

		public void SetId(int value)
		{
			id = value;
		}

		public int GetCompanyId()
		{
			return companyId;
		}

		public void SetCompanyId(int value)
		{
			companyId = value;
		}

		public int GetUserId()
		{
			return userId;
		}

		public void SetUserId(int value)
		{
			userId = value;
		}

		public string GetName()
		{
			return name;
		}

		public void SetName(string value)
		{
			name = value;
		}

		public string GetEmail()
		{
			return email;
		}

		public void SetEmail(string value)
		{
			email = value;
		}
	}
}
