namespace caffeine {
}
