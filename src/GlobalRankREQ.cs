/// <summary>
/// Rank request codes run 0 to 20 by position, so reordering members changes the wire values;
/// REQ_UNKNOWN is last.
/// </summary>
public enum GlobalRankREQ
{
	REQ_SET_SCORE,
	REQ_SET_EXTRA,
	REQ_GET_SCORE,
	REQ_GET_EXTRA,
	REQ_GET_RANK,
	REQ_GET_RANGE,
	REQ_DEL,
	REQ_SET_SCORE_EXTRA,
	REQ_SET_GLOBAL_DATA,
	REQ_GET_GLOBAL_DATA,
	REQ_GET_RANGE_BY_SCORE,
	REQ_REBUILD,
	REQ_DESTROY,
	REQ_DESTROY_ALL,
	REQ_DESTROY_GLOBAL_DATA,
	REQ_SAVE,
	REQ_SHUTDOWN,
	REQ_REWRITE,
	REQ_LIST,
	REQ_DUMP,
	REQ_UNKNOWN
}
