/// <summary>
/// SeName values: none at 0, the default, then fifteen named entries through results at 15.
/// </summary>
public enum SeName
{
	none,
	button_ok,
	button_cancel,
	button_back,
	page_ejection,
	event_skip,
	button_select,
	add_mission,
	get_exp,
	get_jenny,
	page_scroll,
	gacha_good_result,
	se_021_gacha_good_result,
	get_character,
	get_rare_character,
	results
}
