/*
 * Holds one contact record in private fields that are read and written only through Get/Set pairs,
 * with no checks or conversion. Each field starts at its type default, so the ints read 0 and the
 * strings read null until they are set.
 */
using Platform;
namespace 꽫
{
	public class ContactInfo
	{
		private int id = default(int);

		private int companyId = default(int);

		private int userId = default(int);

		private string name = default(string);

		private string email = default(string);

		private string phone = default(string);

		private int type = default(int);

		private int status = default(int);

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

		public string GetPhone()
		{
			return phone;
		}

		public void SetPhone(string value)
		{
			phone = value;
		}

		/// <summary>
		/// This takes no arguments and returns the int field, so it hides object.GetType. A call
		/// made through a ContactInfo reference gets this int, but a call made through an object
		/// reference still gets the runtime Type.
		/// </summary>
		public int GetType()
		{
			return type;
		}

		public void SetType(int value)
		{
			type = value;
		}

		public int GetStatus()
		{
			return status;
		}

		public void SetStatus(int value)
		{
			status = value;
		}
	}
}
