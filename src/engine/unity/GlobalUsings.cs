// Some src files name these engine types without importing engine.unity.
global using ScreenController = engine.unity.ScreenController;
global using WindowController = engine.unity.WindowController;
