/*
 * ErrorModalInitData tells the modal what to show, and InitData copies the title and message and
 * sets up the buttons to match the chosen layout. Button listeners are added only when play-in
 * completes and are removed on play-out or dispose. A click closes the modal first and then runs
 * that button's callback, if one was given.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using Altetia.UI;

namespace TelsaTia.NorlaRio.UI.Views
{
	public enum ErrorModalButtonLayout { NoButtons, OneButton, TwoButtons };
	
	public class ErrorModalInitData
	{
		/// <summary>
		/// Defaults: titled "Error", no message and no buttons, unless the caller sets otherwise.
		/// </summary>
		public string 						Title   			= "Error";
		public string 						Message   			= null;
		public ErrorModalButtonLayout		BtnLayout 			= ErrorModalButtonLayout.NoButtons;
		public string 						Button1Txt   		= null;
		public string 						Button2Txt   		= null;
		public Action 						Button1Callback     = null;
		public Action 						Button2Callback     = null;
	}
		
	[UIRequiredLibrary("LibraryShellCommonAssets")]
	[UILayer("ERROR")]
	public class ErrorModal : AbstractKUGui
	{
		public TextMeshProUGUI 	Title;
		public TextMeshProUGUI 	Message;
		public Button 			Button1;
		public TextMeshProUGUI 	Button1Txt;
		public Button 			Button2;
		public TextMeshProUGUI 	Button2Txt;
		
		public Action 			Btn1Callback = null;
		public Action 			Btn2Callback = null;

		public override void Init ()
		{
			base.Init ();
		}

		public override void InitData (object _data)
		{
			base.InitData (_data);
			
			// With any other data type, data is null and the next line throws.
			ErrorModalInitData data = _data as ErrorModalInitData;
			
			Title.text   			= data.Title;
			Message.text 			= data.Message;
			
			switch (data.BtnLayout) 
			{
				case ErrorModalButtonLayout.NoButtons:
				{
					// NoButtons hides both buttons, so the modal cannot be closed from its own
					// buttons.
					Button1.gameObject.SetActive(false);
					Button2.gameObject.SetActive(false);
				}
				break;
				case ErrorModalButtonLayout.OneButton:
				{
					Button1Txt.text		 = data.Button1Txt;
					Btn1Callback		 = data.Button1Callback;
					
					// OneButton hides the second button and moves the first to the horizontal
					// center.
					Button2.gameObject.SetActive(false);
					
					centerToParent(Button1.GetComponent<RectTransform>());
				}
				break;
				case ErrorModalButtonLayout.TwoButtons:
				{
					// TwoButtons keeps both buttons where the prefab put them.
					Button1Txt.text		 = data.Button1Txt;
					Btn1Callback		 = data.Button1Callback;
					
					Button2Txt.text		 = data.Button2Txt;
					Btn2Callback		 = data.Button2Callback;
				}
				break;
			}
		}
		
		protected override void DisposeSelf ()
		{
			removeBtnListeners ();
			base.DisposeSelf ();
		}

		public override void PlayInComplete ()
		{
			base.PlayInComplete ();
			
			addBtnListeners ();
		}
		
		public override void PlayOut ()
		{
			removeBtnListeners ();
			base.PlayOut ();
		}
				
		private void addBtnListeners ()
		{
			Button1.onClick.AddListener (handleButton1OnClick);
			Button2.onClick.AddListener (handleBtn2OnClick);
		}

		private void removeBtnListeners ()
		{
			Button1.onClick.RemoveListener (handleButton1OnClick);
			Button2.onClick.RemoveListener (handleBtn2OnClick);
		}
		
		private void centerToParent(RectTransform trans)
		{
			// Only x is zeroed; y and z keep their prefab values.
			Vector3 pos = trans.localPosition;
			pos.x = 0;
			trans.localPosition = pos;
		}
		
		void handleButton1OnClick ()
		{
			// The modal is cleared before the callback runs, so the callback can open another
			// view, such as the photo gallery.
			ClearSelf ();
			if (Btn1Callback != null) {
				Btn1Callback ();
			}
		}

		void handleBtn2OnClick ()
		{
			ClearSelf ();
			if (Btn2Callback != null) {
				Btn2Callback ();
			}
		}
	}
}
