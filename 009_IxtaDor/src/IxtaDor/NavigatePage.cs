/*
 * A page with a fixed page type whose LoadData hook runs on every Load, after BasePage has
 * refreshed the device. That refresh can replace a device passed to the constructor.
 */
using System;
using ZALRELIN.Device;

namespace IxtaDor
{
	public class NavigatePage : BasePage, INavigatePage
	{
		protected PageType pageType;

		public PageType PageType
		{
			get
			{
				return this.pageType;
			}
		}

		public NavigatePage()
		{
		}

		public NavigatePage(IMobileDevice device, PageType pageType)
		{
			this.device = device;
			this.pageType = pageType;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.LoadData();
		}

		public virtual void LoadData()
		{
		}
	}
}
