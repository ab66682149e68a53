// Stand-in for UnityEngine.EventSystems: the pointer handler interfaces the game implements and their event data.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

	/// <summary>A test makes one (new PointerEventData()) and calls the handler with it.</summary>
	public class PointerEventData
	{
		public int pointerId;
		public Vector2 position;
	}
}
