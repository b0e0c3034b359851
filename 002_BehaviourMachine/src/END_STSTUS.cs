/// <summary>
/// End states as single-bit flags 1, 2 and 4, so they can be OR-combined, e.g. CLEAR|TIME_OVER is
/// 5.
/// </summary>
enum END_STSTUS{
	CLEAR = 1,
	RETIRE = (1<<1),
	TIME_OVER = (1<<2),
}
