/*
 * Holds one quiz question with its four answer texts, filled by AnswerManager.Init.
 */
using UnityEngine;

public class AnswerVo
{
	public int answerId;

	public string question;

	public string answer_a;

	public string answer_b;

	public string answer_c;

	public string answer_d;
}
