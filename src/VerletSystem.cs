/*
 * Builds a chain of Verlet particles and distance constraints and steps them. Update integrates,
 * resolves collisions and then relaxes constraints. UpdateSpecial also gathers collision
 * corrections into one shift shared by all unlocked particles, so the body moves as a whole.
 * ShiftCast measures how far the body can move along a direction.
 */
using UnityEngine;

public class VerletSystem 
{
	public VerletParticle[] m_Particles;
	public VerletConstraint[] m_Constraints;
	int NUM_VERLET_PARTICLES = 3;
	int NUM_VERLET_CONSTRAINTS = 2;

	public void Init(float length, int numParticles, int numConstraints){
		NUM_VERLET_PARTICLES = numParticles;
		NUM_VERLET_CONSTRAINTS = numConstraints;

		m_Particles = new VerletParticle[NUM_VERLET_PARTICLES];
		m_Constraints = new VerletConstraint[NUM_VERLET_CONSTRAINTS];
		
		for(int i=0;i<NUM_VERLET_PARTICLES;i++){
			m_Particles[i] = new VerletParticle();
			m_Particles[i].m_Mass = 1.0f;
			m_Particles[i].m_CurrentPos = new Vector3(0, 0, 0);
			m_Particles[i].m_OldPos = new Vector3(0, 0, 0);	
		}
		
		for(int i=0;i<NUM_VERLET_CONSTRAINTS;i++){
			// Constraints are created without particles; each needs Init with its pair before
			// Update or UpdateSpecial runs.
			m_Constraints[i] = new VerletConstraint();
		}
	}

    /// <summary>
    /// Takes the largest-magnitude x and y separately, possibly from different particles: shifts
    /// (0.1,-0.3) and (-0.2,0.05) give (-0.2,-0.3). That vector is then swept for every unlocked
    /// particle, and all shifts are cleared.
    /// </summary>
    public void ApplyShifts()
    {
		float maxX = 0;
		float maxY = 0;

		for(int i=0; i<NUM_VERLET_PARTICLES; i++){
			if(Mathf.Abs(m_Particles[i].shift.x) > Mathf.Abs(maxX))
				maxX = m_Particles[i].shift.x;
			
			if(Mathf.Abs(m_Particles[i].shift.y) > Mathf.Abs(maxY))
				maxY = m_Particles[i].shift.y;
		}
		Vector3 shift = new Vector3(maxX, maxY);


		for (int i = 0; i < NUM_VERLET_PARTICLES; i++)
		{
			if (!m_Particles[i].PositionLock)
			{
				Vector3 to = m_Particles[i].m_CurrentPos + shift;
                m_Particles[i].m_CurrentPos = m_Particles[i].ShiftCheck(m_Particles[i].m_CurrentPos, to);
			}
		}

		for(int i=0; i<NUM_VERLET_PARTICLES; i++){
			m_Particles[i].shift = Vector3.zero;
		}
    }

    public void Update(){


		for(int i=0;i<NUM_VERLET_PARTICLES;i++){
			m_Particles[i].Update();
		}

		for (int i = 0; i < NUM_VERLET_PARTICLES; i++)
		{
			if (m_Particles[i].PositionLock || m_Particles[i].NoCollision)
				continue;
			m_Particles[i].SafeCollisionCheck(m_Particles[i].m_Radius);
		}


		// Ten passes that alternate forward and backward order, so no constraint is always solved
		// last.
		int NUM_VERLET_ITERATION = 10;
		for(int i=0;i < NUM_VERLET_ITERATION;i++){
            if (i % 2 == 0)
			{
                for (int j = 0; j < NUM_VERLET_CONSTRAINTS; j++)
                {
                    m_Constraints[j].Update();
                }
            }
            else
            {

                for (int j = NUM_VERLET_CONSTRAINTS-1; j >=0 ; j--)
                {
                    m_Constraints[j].Update();
                }

            }

        }
	}

    /// <summary>
    /// Returns 0 if any unlocked particle already overlaps. Otherwise it returns the shortest
    /// sphere-sweep hit distance along Delta, capped at 1: hits at 0.3 and 0.7 give 0.3, and no
    /// hits give 1.
    /// </summary>
    public float ShiftCast(Vector3 Delta){
        int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast")
                 | 1 << LayerMask.NameToLayer("GrabOnly")
                 | 1 << LayerMask.NameToLayer("Pickup"));

        float min = 1;
        for(int i=0; i< NUM_VERLET_PARTICLES; i++){
			
            if (m_Particles[i].PositionLock)
                continue;
            if (Physics.CheckSphere(m_Particles[i].m_CurrentPos, m_Particles[i].m_Radius, mask))
            {
                min = 0;
                return min;
            }
			Ray ray = new Ray(m_Particles[i].m_CurrentPos, Delta.normalized);

            RaycastHit hit;
            if (Physics.SphereCast(ray, m_Particles[i].m_Radius, out hit, Delta.magnitude, mask))
            {
                if (hit.distance < min)
                    min = hit.distance;
            }
        }
       

        return min;
    }
	/// <summary>
	/// Resolves collisions as a shared shift, integrates unlocked particles, adds gravity and
	/// relaxes constraints. It then resolves collisions again so the constraint passes cannot leave
	/// particles inside geometry.
	/// </summary>
	public void UpdateSpecial(Vector3 GravDir){
		for (int i = 0; i < NUM_VERLET_PARTICLES; i++)
		{
			if (m_Particles[i].PositionLock)
				continue;
			m_Particles[i].CollisionCheck();
		}
		ApplyShifts();
		for (int i = 0; i < NUM_VERLET_PARTICLES; i++)
		{
			if (m_Particles[i].PositionLock)
				continue;
			m_Particles[i].SafeCollisionCheck(m_Particles[i].m_Radius);
		}




		// Unlike Update, locked particles are skipped here, so they keep their position.
		for(int i=0;i < NUM_VERLET_PARTICLES;i++){
			if (m_Particles[i].PositionLock)
				continue;
			m_Particles[i].Update();
		}
		for(int i=0;i<NUM_VERLET_PARTICLES;i++){
			m_Particles[i].AddForces(GravDir);

		}

		int NUM_VERLET_ITERATION = 10;
		for(int i=0;i < NUM_VERLET_ITERATION;i++){
			if (i % 2 == 0)
			{
				for (int j = 0; j < NUM_VERLET_CONSTRAINTS; j++)
				{
					m_Constraints[j].Update();
				}
			}
			else
			{
				
				for (int j = NUM_VERLET_CONSTRAINTS-1; j >=0 ; j--)
				{
					m_Constraints[j].Update();
				}
				
			}
			
		}
		for (int i = 0; i < NUM_VERLET_PARTICLES; i++)
		{
			if (m_Particles[i].PositionLock)
				continue;
			m_Particles[i].CollisionCheck();
		}
		ApplyShifts();
		for (int i = 0; i < NUM_VERLET_PARTICLES; i++)
		{
			if (m_Particles[i].PositionLock)
				continue;
			m_Particles[i].SafeCollisionCheck(m_Particles[i].m_Radius);
		}
	}
}
