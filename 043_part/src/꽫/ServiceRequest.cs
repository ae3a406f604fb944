/*
 * Holds one request: its ids, a finished flag, a RequestDetails object, a list of messages, a list
 * of attachment ids and a rating. All of these are kept behind Get/Set pairs. Two helpers read the
 * message list: HasFlaggedMessage scans every message, and GetFirstMessageDate reads only the
 * first. The reference-typed fields start null, so SetMessages must run before either helper is
 * called.
 */
using System;
using System.Collections.Generic;
using Platform;
namespace 꽫
{
	public class ServiceRequest
	{
		private int id = default(int);

		private int companyId = default(int);

		private int userId = default(int);

		private int departmentId = default(int);

		private int attendantId = default(int);

		private int queueId = default(int);

		private int statusId = default(int);

		private bool finished = default(bool);

		private RequestDetails details = default(RequestDetails);

		/// <summary>
		/// This stays null until SetMessages runs. Both helpers below dereference it and throw a
		/// NullReferenceException if it is null.
		/// </summary>
		private List<ServiceRequestMessage> messages = default(List<ServiceRequestMessage>);

		private List<int> attachmentIds = default(List<int>);

		private ServiceRequestRating rating = default(ServiceRequestRating);

		private int priority = default(int);

		private int origin = default(int);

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

		public int GetDepartmentId()
		{
			return departmentId;
		}

		public void SetDepartmentId(int value)
		{
			departmentId = value;
		}

		public int GetAttendantId()
		{
			return attendantId;
		}

		public void SetAttendantId(int value)
		{
			attendantId = value;
		}

		public int GetQueueId()
		{
			return queueId;
		}

		public void SetQueueId(int value)
		{
			queueId = value;
		}

		public int GetStatusId()
		{
			return statusId;
		}

		public void SetStatusId(int value)
		{
			statusId = value;
		}

		public bool GetFinished()
		{
			return finished;
		}

		public void SetFinished(bool value)
		{
			finished = value;
		}

		public RequestDetails GetDetails()
		{
			return details;
		}

		public void SetDetails(RequestDetails value)
		{
			details = value;
		}

		public List<ServiceRequestMessage> GetMessages()
		{
			return messages;
		}

		/// <summary>
		/// Stores the caller's list reference rather than a copy, so later changes the caller makes
		/// to that list show up here.
		/// </summary>
		public void SetMessages(List<ServiceRequestMessage> value)
		{
			messages = value;
		}

		public List<int> GetAttachmentIds()
		{
			return attachmentIds;
		}

		public void SetAttachmentIds(List<int> value)
		{
			attachmentIds = value;
		}

		public ServiceRequestRating GetRating()
		{
			return rating;
		}

		public void SetRating(ServiceRequestRating value)
		{
			rating = value;
		}

		public int GetPriority()
		{
			return priority;
		}

		public void SetPriority(int value)
		{
			priority = value;
		}

		public int GetOrigin()
		{
			return origin;
		}

		public void SetOrigin(int value)
		{
			origin = value;
		}

		public bool HasFlaggedMessage()
		{
			bool flag = default(bool);
			foreach (ServiceRequestMessage item in GetMessages())
			{
				// Once any message yields 1, the flag stays true and 꽍 is not called on later
				// items, although the loop still runs to the end.
				if (flag == default(bool))
				{
					// For example, items returning 0, 1 and 0 give false, then true, then the
					// third item is skipped, so the result is true. An empty list returns false.
					flag = (item.꽍() == 1);
				}
			}
			return flag;
		}

		public DateTime GetFirstMessageDate()
		{
			DateTime result = default(DateTime);
			result = default(DateTime);
			// An empty list returns the default DateTime, which is DateTime.MinValue.
			if (GetMessages().Count > 0)
			{
				// Uses the element at index 0, which is the first in list order and not
				// necessarily the earliest date.
				result = GetMessages()[0].꾐();
			}
			return result;
		}
	}
}
