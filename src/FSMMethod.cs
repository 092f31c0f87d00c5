/*
 * Pairs a state id with its handler delegate. FSM keeps a list of these pairs and searches it by
 * id.
 */
using UnityEngine;

public class FSMMethod
{
	private FSMStateCall m_Method;
	private int m_StateId;

	public FSMMethod(int stateId, FSMStateCall method)
	{
		m_StateId = stateId;
		m_Method = method;
	}

	public int GetState()
	{
		return m_StateId;
	}
	
	public FSMStateCall GetMethod()
	{
		return m_Method;
	}
}
