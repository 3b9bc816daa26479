/*
 * Carries the parents-mode flag that AppPhotosModal reads in InitData.
 */
using TelsaTia.NorlaRio.AppPhotos.Data;
using TelsaTia.NorlaRio.AppPhotos.Events;

namespace TelsaTia.NorlaRio.AppPhotos.UI.Views
{
	public class AppPhotosModalInitData
	{
		public bool IsInParentsMode;
		
		public AppPhotosModalInitData()
		{
		}
	}
}
