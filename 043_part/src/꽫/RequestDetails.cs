/*
 * Holds the detail fields of one request in private fields, each reached only through a Get/Set
 * pair with no validation. ServiceRequest holds an instance of this through its details field. The
 * ints read 0 and the strings read null until they are set.
 */
using System;
using Platform;
namespace 꽫
{
	public class RequestDetails
	{
		private int id = default(int);

		private int companyId = default(int);

		private int userId = default(int);

		private string subject = default(string);

		private int categoryId = default(int);

		private string description = default(string);

		private string contact = default(string);

		/// <summary>
		/// Reads as DateTime.MinValue until SetOpenedAt runs. Callers cannot tell an unset value
		/// from a real one except by comparing against MinValue.
		/// </summary>
		private DateTime openedAt = default(DateTime);

		private string closedBy = default(string);

		private int situationId = default(int);

		private string note = default(string);

		/// <summary>
		/// Like openedAt, this reads as DateTime.MinValue until it is set.
		/// </summary>
		private DateTime updatedAt = default(DateTime);

		private string protocol = default(string);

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

		public string GetSubject()
		{
			return subject;
		}

		public void SetSubject(string value)
		{
			subject = value;
		}

		public int GetCategoryId()
		{
			return categoryId;
		}

		public void SetCategoryId(int value)
		{
			categoryId = value;
		}

		public string GetDescription()
		{
			return description;
		}

		public void SetDescription(string value)
		{
			description = value;
		}

		public string GetContact()
		{
			return contact;
		}

		public void SetContact(string value)
		{
			contact = value;
		}

		public DateTime GetOpenedAt()
		{
			return openedAt;
		}

		/// <summary>
		/// Stores the value exactly as given, with no change to its Kind or time zone.
		/// </summary>
		public void SetOpenedAt(DateTime value)
		{
			openedAt = value;
		}

		public string GetClosedBy()
		{
			return closedBy;
		}

		public void SetClosedBy(string value)
		{
			closedBy = value;
		}

		public int GetSituationId()
		{
			return situationId;
		}

		public void SetSituationId(int value)
		{
			situationId = value;
		}

		public string GetNote()
		{
			return note;
		}

		public void SetNote(string value)
		{
			note = value;
		}

		public DateTime GetUpdatedAt()
		{
			return updatedAt;
		}

		/// <summary>
		/// Keeps no link to openedAt, so nothing here enforces any ordering between the two dates.
		/// </summary>
		public void SetUpdatedAt(DateTime value)
		{
			updatedAt = value;
		}

		public string GetProtocol()
		{
			return protocol;
		}

		public void SetProtocol(string value)
		{
			protocol = value;
		}
	}
}
