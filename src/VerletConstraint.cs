/*
 * Pulls or pushes two Verlet particles along the line between them so that their distance returns
 * toward m_Length. Locked particles stay where they are.
 */
using UnityEngine;

public class VerletConstraint  
{
	public VerletParticle m_ParticleA;
	public VerletParticle m_ParticleB;

	public float m_Length = 1.0f;

	public void Init (VerletParticle ParticleA, VerletParticle ParticleB, float length){
		m_Length = length;
		m_ParticleA = ParticleA;
		m_ParticleB = ParticleB;
	}

	public void Update(){
		Vector3 Disp = new Vector3();
		Disp = m_ParticleA.m_CurrentPos - m_ParticleB.m_CurrentPos;

		Vector3 Dir = new Vector3();
		Dir = Disp;
		Dir.Normalize();


		float DispMag = Disp.magnitude;
		float LinkOffset = m_Length - DispMag;
		
		Vector3 trueOffset = new Vector3();
		trueOffset = Dir * LinkOffset;
		
		// Each particle moves by the other's mass share. With equal masses, a distance of 1.5 and
		// a length of 1, LinkOffset is -0.5 and each end moves 0.25 inward. If one end is locked,
		// only the other's share is applied.
		float ratioP = m_ParticleB.m_Mass / (m_ParticleA.m_Mass + m_ParticleB.m_Mass);
		float ratioP2 = m_ParticleA.m_Mass / (m_ParticleA.m_Mass + m_ParticleB.m_Mass);

		if(!m_ParticleA.PositionLock){
			m_ParticleA.m_CurrentPos = m_ParticleA.m_CurrentPos + trueOffset * ratioP;
		}
		if(!m_ParticleB.PositionLock){
			m_ParticleB.m_CurrentPos = m_ParticleB.m_CurrentPos - trueOffset * ratioP2;
		}
	}
}
