using UnityEngine;

public class GameHistory : MonoBehaviour {	
	
	public GameHistory() {
	
	}
	
	// Save current score - on game screen
	private int m_CurrentScore;
	
	// Save highest score - on score screen
	private int m_HighScore = -1;
	
	// Declaration is static, meaning itis the same thoughout all objects of this type
	static GameHistory uniqueInstance;
	
	// Is to enforce only a single instance of the GameHistory
	public static GameHistory getInstance(){
		if (!uniqueInstance){
			uniqueInstance = FindObjectOfType(typeof(GameHistory)) as GameHistory;
			if (!uniqueInstance)
			{
                GameObject container = new GameObject();			
                container.name = "Player";
				uniqueInstance = container.AddComponent(typeof(GameHistory)) as GameHistory;
			}
			DontDestroyOnLoad(uniqueInstance);
		}
		return uniqueInstance;
	}
	
	public int CurrentScore {
		set{
			m_CurrentScore = value;
		}
		get{
			return m_CurrentScore;
		}		
	}
			
	public int HighScore {
		set{					
			// Only raises the best score; lower or equal values neither change it nor write to
			// PlayerPrefs.
			if(value > HighScore)
			{
				m_HighScore = value;
				PlayerPrefs.SetInt("HighScore", value);
			}
		}
		get{
			// -1 marks "not loaded yet"; the stored value is read from PlayerPrefs once,
			// defaulting to 0 when absent.
			if(m_HighScore == -1){
				m_HighScore = PlayerPrefs.GetInt("HighScore");
				return m_HighScore;
			}else{
				return m_HighScore;
			}
		}		
	}
	
	// Use this for initialization
	void Start () {
		
	}
		
	public void StartGame(){		
		CurrentScore = 0;
	}
	
}
