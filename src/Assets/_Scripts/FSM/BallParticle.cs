/*
 * Attaches particle effects to a ball according to the equipped items. On start it looks for the
 * object tagged "Game Data" and scans its itemsEquipped dictionary. For each equipped key, it
 * instantiates the matching effect prefab as a child at the ball's local origin. If no such object
 * exists, nothing is attached.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BallParticle : MonoBehaviour {

    public GameObject[] ballEffect;
    public int activeParticleIndex; 

    GameData gameData;
    Dictionary<String, float> ParticlesYOffsetD = new Dictionary<String, float>()
    {
        {"CFX_ElectricGround", 0.15f},
        {"CFX_ElectricityBall", 1f},
        {"CFX_ElectricityBolt", 1f},
        {"CFX_Explosion", 2f},
        {"CFX_SmallExplosion", 1.5f},
        {"CFX_SmokeExplosion", 2.5f},
        {"CFX_Flame", 1f},
        {"CFX_DoubleFlame", 1f},
        {"CFX_Hit", 1f},
        {"CFX_CircularLightWall", 0.05f},
        {"CFX_LightWall", 0.05f},
        {"CFX_Flash", 2f},
        {"CFX_Poof", 1.5f},
        {"CFX_Virus", 1f},
        {"CFX_SmokePuffs", 2f},
        {"CFX_Slash", 1f},
        {"CFX_Splash", 0.05f},
        {"CFX_Fountain", 0.05f},
        {"CFX_Ripple", 0.05f},
        {"CFX_Magic", 2f},
        {"CFX_SoftStar", 1f},
        {"CFX_SpikyAura_Sphere", 1f},
        {"CFX_Firework", 2.4f},
        {"CFX_GroundA", 0.05f},
        
        
    };

    void Start()
    {
        if (GameObject.FindGameObjectWithTag("Game Data"))
        {
            GameObject gameDataGO = GameObject.FindGameObjectWithTag("Game Data");
            gameData = gameDataGO.GetComponent<GameData>();

            CheckEquippedBall();
        }
    }
    void CheckEquippedBall()
    {
        // Keys "0" to "6" map directly to indices 0 to 6, and index 0 spawns nothing. Every
        // equipped key spawns its own effect, and activeParticleIndex ends at the last one found.
        for (int i = 0; i < 7; i++)
        {
            bool isActive;
            if (gameData.itemsEquipped.TryGetValue(i.ToString(), out isActive) && isActive)
            {
                activeParticleIndex = i;
                if (activeParticleIndex >= 1)
                {
                    ChangeBallEffect();
                }
            }
        }
        // Keys "13" to "17" map to indices 7 to 11 by subtracting 6. For example, key "15" gives
        // index 9 and prefab ballEffect[8].
        for (int i = 13; i <= 17; i++)
        {
            bool isActive;
            if (gameData.itemsEquipped.TryGetValue(i.ToString(), out isActive) && isActive)
            {
                activeParticleIndex = i - 6;
                if (activeParticleIndex >= 1)
                {
                    ChangeBallEffect();
                }
            }
        }
    }

    void ChangeBallEffect()
    {
        GameObject particleGO = spawnParticle();
        particleGO.transform.parent = transform;
        particleGO.transform.localPosition = Vector3.zero;
    }

    GameObject spawnParticle()
    {
        //Instantiate particle
        GameObject particle = (GameObject)Instantiate(ballEffect[activeParticleIndex - 1]);

        //Activate particle render
        particle.SetActive(true);

        //Activate child(ren) render
        for (int i = 0; i < particle.transform.childCount; i++)
        {
            // Only direct children are activated; deeper descendants keep their own state.
            particle.transform.GetChild(i).gameObject.SetActive(true);
        }

        return particle;
    }
}
