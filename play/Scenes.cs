// The start's scene builders: what the engine's scene files would have created.
using System;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("initialization", BuildInitialization);
		EngineHost.RegisterScene("store", StoreScene.Build);
	}

	static void BuildInitialization()
	{
		// The services are built and activated before the Initialization object exists.
		GameObject services = Wire.Obj("Services");
		Wire.Add<MunerisController>("MunerisController", services.transform);
		Wire.Add<FlurryController>("FlurryController", services.transform);
		Wire.Add<RewardAsyncController>("RewardAsyncController", services.transform);
		Wire.Add<ToastController>("ToastController", services.transform);
		Wire.Add<LocalizationManager>("LocalizationManager", services.transform);
		services.SetActive(true);

		GameObject init = Wire.Obj("Initialization");
		Initialization initialization = init.AddComponent<Initialization>();
		initialization.pathManager = Wire.Add<PathManagerComponent>("PathManager");
		initialization.pathManager_facilityCheck = Wire.Add<PathManagerComponent>("PathManager_Facility");
		initialization.gameSerializer = Wire.Add<ServerSyncController>("ServerSyncController");
		Wire.Fill(initialization);
		// Relies on Wire.Fill having given internetConnectionAlert an object, which is hidden
		// before anything else is activated.
		initialization.internetConnectionAlert.SetActive(false);
		// Activation order: both path managers first, then the Initialization object, then the
		// sync controller last.
		initialization.pathManager.gameObject.SetActive(true);
		initialization.pathManager_facilityCheck.gameObject.SetActive(true);
		init.SetActive(true);
		initialization.gameSerializer.gameObject.SetActive(true);
	}
}
