/*
 * Binds SampleVO data to SampleCell instances through the generic list helper.
 */
using TelsaTia.NorlaRio.Sample.Data;
using TelsaTia.NorlaRio.UI.Controls;

namespace TelsaTia.NorlaRio.Sample.UI.Controls {
	public class SamplesList : AbstractListHelper<SampleVO, SampleCell> {
	}

}
