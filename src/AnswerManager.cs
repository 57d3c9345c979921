/*
 * Keeps quiz questions keyed by ID, which Init parses from XML bytes, and a table of quiz texts,
 * which InitAnwerString fills. The two loads are independent of each other. Destroy sets both maps
 * to null, so Init and both lookups throw if called afterwards.
 */
using System;
using System.Collections.Generic;
using TinyBinaryXml;

public class AnswerManager
{
	// The quiz's kind (the reply's function type): 1 the title quiz with its buff; 0 the plain one.
	public enum AnswerFunction_Type
	{
		CHENGHAO = 1,
	}

	private Dictionary<int, AnswerVo> m_answers = new Dictionary<int, AnswerVo>();

	private Dictionary<string, string> m_answerString = new Dictionary<string, string>();

	public void Init(byte[] bytes)
	{
		// Only the question map is cleared; the string table is left as it is.
		this.m_answers.Clear();
		TbXmlNode docNode = TbXml.Load(bytes).docNode;
		List<TbXmlNode> nodes = docNode.GetNodes("Object/Property");
		if (nodes != null)
		{
			for (int i = nodes.Count, j = 0; j < i; j++)
			{
				TbXmlNode tbXmlNode = nodes[j];
				AnswerVo answerVo = new AnswerVo();
				answerVo.answerId = UtilTools.IntParse(tbXmlNode.GetStringValue("ID"), 0);
				answerVo.question = tbXmlNode.GetStringValue("Question");
				answerVo.answer_a = tbXmlNode.GetStringValue("Answer_A");
				answerVo.answer_b = tbXmlNode.GetStringValue("Answer_B");
				answerVo.answer_c = tbXmlNode.GetStringValue("Answer_C");
				answerVo.answer_d = tbXmlNode.GetStringValue("Answer_D");
				// A repeated ID keeps the later row and logs a warning.
				if (this.m_answers.ContainsKey(answerVo.answerId))
				{
					this.m_answers[answerVo.answerId] = answerVo;
					LogSystem.LogWarning(new object[]
					{
						"answer_Client.xml ID : ",
						answerVo.answerId,
						" already exists !!"
					});
				}
				else
				{
					this.m_answers.Add(answerVo.answerId, answerVo);
				}
			}
			return;
		}
		LogSystem.LogWarning(new object[]
		{
			"Xml node error , not found Property Node in award!"
		});
	}

	/// <summary>
	/// Null or empty text logs a warning and leaves the table unchanged.
	/// </summary>
	public void InitAnwerString(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			AssetFileUtils.ReadString(text, ref this.m_answerString);
		}
		else
		{
			LogSystem.LogWarning(new object[]
			{
				"Config error , not found Answer String!"
			});
		}
	}

	public void Destroy()
	{
		this.m_answers.Clear();
		this.m_answers = null;
		this.m_answerString.Clear();
		this.m_answerString = null;
	}

	public AnswerVo GetAnswerVoById(int answerId)
	{
		if (this.m_answers.ContainsKey(answerId))
		{
			return this.m_answers[answerId];
		}
		return null;
	}

	/// <summary>
	/// A missing key is logged and returned as is, so the caller shows the key text rather than
	/// null. A null key makes ContainsKey throw.
	/// </summary>
	public string GetAnswerString(string key)
	{
		if (this.m_answerString.ContainsKey(key))
		{
			return this.m_answerString[key];
		}
		LogSystem.LogWarning(new object[]
		{
			key,
			" not found"
		});
		return key;
	}
}
