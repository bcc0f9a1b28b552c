using UnityEngine;
using System.Collections.Generic;

public abstract class Achievement : MonoBehaviour {

	/// <summary>
	/// Nome bonito do achievment pra ir na tela de achievments etc. É serializado tipo !achiev_coletar_poeira, por conta da localizacao
	/// </summary>
	[SerializeField]
	protected string name;

	/// <summary>
	/// Descrição do achievment. O #value na descrição é trocado pelo target do achievement
	/// </summary>
	[SerializeField]
	protected string description;

	/// <summary>
	/// ID do game center
	/// </summary>
	[SerializeField]
	protected string gameCenterID;

	/// <summary>
	/// ID do google play
	/// </summary>
	[SerializeField]
	protected string googlePlayID;

	/// <summary>
	/// Valor alvo no achievment (Ex: 100 colheitas)
	/// </summary>
	[SerializeField]
	protected int target;

	/// <summary>
	/// Porcentagem de progresso do achievement, se for 0 e a pessoa ja fez uns progressos e abriu o jogo de novo, vai ser atualizado, mas o evento de complete nao vai server chamado de novo
	/// </summary>
	protected float progress;

	/// <summary>
	/// Contador de coisas do achievment (Ex: Coletor de poeira eu to na 10 coleta de poeira, count = 10). Eh privado, o set faz alteracoes do progress e o salvamento no social platform
	/// </summary>
	private int count;

	/// <summary>
	/// Retorna dados sobre o achievment, implementacoes particulares dos achievements sobrescrevem esse metodo e adicionam dados que sao importantes a implementacao, chame esse metodo no base.CurrentData me retorna os dados dele + os dados de cada um
	/// </summary>
	public virtual Data CurrentData {
		// Subclasses add their own values to others on top of this base data.
		get {
			return new Data { name = name, count = count };
		}
		// Data saved under another name is ignored, so a save entry only reaches the achievement
		// it belongs to.
		set {
			if(value.name != name)
				return;
			Count = value.count;
		}
	}

	/// <summary>
	/// Nome bonito do achievment pra ir na tela de achievments etc. É serializado tipo !achiev_coletar_poeira, por conta da localizacao
	/// </summary>
	public string Name { get { return name; } }

	/// <summary>
	/// Nome procurado no arquivo de localizacao
	/// </summary>
	public string LocalizedName {
		get {
			return Localization.Localize(name);
		}
	}

	/// <summary>
	/// Descricao localizada, troca o #value pelo target
	/// </summary>
	public string LocalizedDescription {
		get {
			return Localization.Localize(description).Replace("#value", target.ToString());
		}
	}

	/// <summary>
	/// Contador de coisas do achievment (Ex: Coletor de poeira eu to na 10 coleta de poeira, count = 10). Seta o progresso e salva no social platform na integracao
	/// </summary>
	public int Count {
		get {
			return count;
		}
		set {
			count = value;
			try {
				// Float division never throws, so a zero target gives Infinity or NaN here rather
				// than reaching the catch.
				Progress = (float)value / target;
			} catch {
				Progress = 0f;
			}

			// Progress is reported to the active platform on every set, even when the Progress
			// setter ignored the value.
			if(SocialPlatform.Active)
				SocialPlatform.Active.ReportProgress(SocialPlatformID, value, target);
		}
	}

	/// <summary>
	/// Porcentagem de progresso do achievement, se for 0 e a pessoa ja fez uns progressos e abriu o jogo de novo, vai ser atualizado, mas o evento de complete nao vai server chamado de novo. Avisa ao AchievementManager caso o achievement esteja completo
	/// </summary>
	public float Progress {
		get {
			return progress;
		}
		private set {
			// A zero value is skipped, so loading a saved count of 0 leaves progress as it is.
			if(value == 0) // Ignora se for 0, eh o caso de quando o player completou o achivement e ta abrindo o jogo de novo
				return;

			// Once progress reaches 1 it is frozen, so NewCompleted fires at most once per run.
			if(progress >= 1) // Ignora se ja estiver completo, essa eh a garantia que nao vai ficar multiplicando os eventos
				return;

			// Only strictly increasing values are kept; a lower count still changes count but not
			// progress.
			if (value <= progress) // Ignora caso tente setar com um valor anterior (Se acontecer alguma merda ele fica em loop igual burro infinitas vezes)
				return;

			progress = value;

			// Example: count 100 with target 100 gives 1.0 and completes; 150 of 100 gives 1.5 and
			// also completes.
			if (progress >= 1) // Se ficou cheio, avisa e vai pagar os carregadinhos la no AchievementManager
				AchievementManager.NewCompleted(this);
		}
	}

	/// <summary>
	/// ID do game center
	/// </summary>
	public string GameCenterID { get { return gameCenterID; } }

	/// <summary>
	/// ID do google play
	/// </summary>
	public string GooglePlayID { get { return googlePlayID; } }

	/// <summary>
	/// ID para a plataforma atual usada
	/// </summary>
	public string SocialPlatformID {
		get {
			return GooglePlayID;
		}
	}

	/// <summary>
	/// Re-seta numa marra o count pra ser igual ao target. Usado no Kill The Boss & Complete Level
	/// </summary>
	protected void Completed() {
		Count = target;
	}

	/// <summary>
	/// Contem os dados do achievment que serao salvos no save, todos os achievments terao name e count salvos, e a implementacao particular de cada um deles tera uma lista generica para salvar os dados que ele quiser
	/// </summary>
	[System.Serializable]
	public class Data {

		/// <summary>
		/// Id do achievment
		/// </summary>
		public string name;

		/// <summary>
		/// Contador do achievment
		/// </summary>
		public int count;

		/// <summary>
		/// Dados especiais de implementacao de cada achievment
		/// </summary>
		public List<object> others = new List<object>();
	}
}
