/*
 * Shows a form beside an Excel range without taking focus, and closes it when Escape is pressed or
 * the add-in is entered. The range-taking constructors store the range and subscribe the handlers
 * once, guarded by a flag. HandleLoad then places the form from that range. Closing the form
 * removes the subscription on the shared application instance, so that instance no longer holds a
 * handler on a closed form.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.common
{
	public class PopupFormDialog : Form
	{
		// the range that we use to position ourselves when first shown.
		protected ExcelRange m_range;

		/// <summary>
		/// Guards HookEvents and UnhookEvents, so repeated calls neither subscribe twice nor remove
		/// a subscription that isn't there.
		/// </summary>
		private bool m_eventsHooked = false;

		/// <summary>
		/// Passed to GetFormLocation in HandleLoad; the range-only constructor sets it to true.
		/// </summary>
		internal bool LowerLeftPreferred { get; set; }

		protected PopupFormDialog()
		{
		}

		protected PopupFormDialog(ExcelRange location, bool useLowerLeft)
		{
		    m_range = location;
		    LowerLeftPreferred = useLowerLeft;

			// Only the range-taking constructors subscribe; the parameterless one leaves every
			// handler unattached.
			HookEvents();
		}

		protected PopupFormDialog(ExcelRange location)
			: this(location, true)
		{
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification="Pattern from SompeBaseForm")]
		protected override bool ShowWithoutActivation
		{
			// True lets Show display the form while focus stays where it was.
			get { return true; }
		}

		private void HookEvents()
		{
			// don't hook events if we're already hooked (due to reuse of form)
			if (m_eventsHooked)
			{
				return;
			}

			this.FormClosed += new FormClosedEventHandler(HandleFormClosed);
			this.Load += new EventHandler(HandleLoad);
			this.KeyDown += new KeyEventHandler(HandleKeyDown);
			// This subscription is on a process-wide instance, and it is the one UnhookEvents
			// later removes.
			ExcelApplication.Instance.EnteredAddin += new EventHandler(HandleEnteredExcelAddin);

			m_eventsHooked = true;
		}

        protected void UnhookEvents()
        {
        	if (!m_eventsHooked)
        	{
        		return;
        	}
        
        	// Delegate removal matches by target and method, so a new delegate detaches the one
        	// added in HookEvents.
        	ExcelApplication.Instance.EnteredAddin -= new EventHandler(HandleEnteredExcelAddin);
        
        	m_eventsHooked = false;
        }

		private void HandleEnteredExcelAddin(object sender, EventArgs e)
		{
		    Close();
		}

		/// <summary>
		/// An override that skips the base call leaves the application-level subscription in place.
		/// </summary>
		protected virtual void HandleFormClosed(object sender, FormClosedEventArgs e)
		{
			UnhookEvents();
		}

		private void HandleKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
                Close();
			}
		}

		private void HandleLoad(object sender, EventArgs e)
		{
			// The location is set during Load, before the form first appears.
			Location = m_range.GetFormLocation(this, LowerLeftPreferred);
		}
	}
}
