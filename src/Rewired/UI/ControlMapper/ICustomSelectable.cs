/*
 * Defines a selectable that handles cancel input and exposes CancelEvent, a sprite, color and
 * trigger for its disabled-highlighted state, and one auto-navigation flag per direction.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.UI.ControlMapper {
	public interface ICustomSelectable : ICancelHandler {
		event UnityEngine.Events.UnityAction CancelEvent;

		Sprite disabledHighlightedSprite { get; set; }
		Color disabledHighlightedColor { get; set; }
		string disabledHighlightedTrigger { get; set; }

		bool autoNavUp { get; set; }
		bool autoNavDown { get; set; }
		bool autoNavLeft { get; set; }
		bool autoNavRight { get; set; }
	}
}
