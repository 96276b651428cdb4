// Stand-in for the Qarth framework: Helper.cs imports the namespace and uses nothing from it; a namespace needs one type to exist.
namespace Qarth { static class Marker { } }
