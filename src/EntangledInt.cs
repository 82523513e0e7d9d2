/*
 * Stores an int XORed with a random mask drawn at construction; Value decodes it on read, and a
 * write re-encodes with the same mask, since XOR twice with one mask restores the number.
 */
using UnityEngine;
using System;

public class EntangledInt {
	
	private int m_Value;
	private int m_Mask;
	
	public EntangledInt() {
		_Initialize(0);
	}
	
	public EntangledInt(int i) {
		_Initialize(i);
	}
	
	~EntangledInt() {
	}
	
	public void UnRegister() {
	}

	private void _Initialize(int i) {
		m_Mask = UnityEngine.Random.Range(0, int.MaxValue);
		m_Value = i ^ m_Mask;
	}
	
	public int Value {
		get {
			return _value;
		}
		set {
			int encrypted = value ^ m_Mask;
			if (m_Value != encrypted) {
                m_Value = encrypted;
			}
		}
	}

    int _value
    {
        get
        {
            return m_Value ^ m_Mask;
        }
    }
}
