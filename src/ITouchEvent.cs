/// <summary>
/// Interface of four touch callbacks: begin, end, moved and tap.
/// </summary>
public interface ITouchEvent {

  void OnTouchBegin ();
  void OnTouchEnd ();
  void OnTouchMoved ();
  void OnTap ();

}
